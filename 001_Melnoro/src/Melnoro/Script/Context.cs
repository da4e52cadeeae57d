using System;
using System.Collections.Generic;
using Melnoro.Gameplay;
using Melnoro.Script.Core;
using UnityEngine;

namespace Melnoro.Script
{
	/// <summary>
	/// The variables and nodes of one compiled script: the global variables, the global diagrams
	/// or one scene's diagram. A generated subclass declares its variables in its constructor and
	/// creates and links its nodes in Wire, in plain C#:
	/// - a plain node is made with Node&lt;T&gt;(), a [NodeBindAsComponent] node with Bind&lt;T&gt;(object
	///   name), which gets or adds it on that scene object (the owner when no name is given);
	/// - a node's inputs are its public void methods, called with the current variable values
	///   (Get) and writing out parameters back (Set);
	/// - right after an input, each linked bool output is read and its links run if it is true;
	/// - an event output is linked by subscribing the next input: a.Out += Link(() => b.In(...)).
	///   A Quantum Proxy (L) input is routed to the Quantum Proxy (R) of the same ID.
	/// PosScript calls SetGlobalVariables, then Load if it has stored values, then Init, which
	/// wires every link before any node runs and then calls Loaded on every node. Reset may come
	/// first.
	/// </summary>
	public abstract class Context
	{
		private List<ContextVariable> variables = new List<ContextVariable>();
		private Dictionary<string, ContextVariable> variablesByName = new Dictionary<string, ContextVariable>();
		private List<PosScriptLogic> nodes = new List<PosScriptLogic>();
		private Context globals;

		/// <summary>
		/// The scene object the diagram was initialised on.
		/// </summary>
		protected GameObject Owner { get; private set; }

		/// <summary>
		/// Reads a variable of this context, or else of the global variables. An unknown name or a
		/// variable of another type throws.
		/// </summary>
		public T Get<T>(string name)
		{
			return (T)Find(name).Value;
		}

		/// <summary>
		/// Writes a variable of this context, or else of the global variables. An unknown name or a
		/// value of another type throws.
		/// </summary>
		public void Set<T>(string name, T value)
		{
			Find(name).Assign(value, false);
		}

		/// <summary>
		/// This context's own variables of exactly that type, in declaration order.
		/// </summary>
		public ContextVariable[] VariablesWithType(Type type)
		{
			return variables.FindAll(v => v.Type == type).ToArray();
		}

		/// <summary>
		/// Hands each own variable to the saver once; inventory items as a copy of their state.
		/// </summary>
		public void Save(IContextSaver saver)
		{
			foreach (ContextVariable v in variables)
			{
				object value = v.Value;
				if (value is InventoryItem)
				{
					value = ((InventoryItem)value).Clone();
				}
				saver.Save(v.Type, v.Name, v.Persistent, value);
			}
		}

		/// <summary>
		/// Sets each own variable to what the loader gives for it; the current value is the
		/// loader's default.
		/// </summary>
		public void Load(IContextLoader loader)
		{
			foreach (ContextVariable v in variables)
			{
				v.Assign(loader.Load(v.Name, v.Persistent, v.Value), true);
			}
		}

		/// <summary>
		/// Sets every own variable back to its declared default.
		/// </summary>
		public void Reset()
		{
			foreach (ContextVariable v in variables)
			{
				v.Reset();
			}
		}

		/// <summary>
		/// The global variables, read and written by name when this context has no variable of
		/// that name.
		/// </summary>
		public void SetGlobalVariables(Context globals)
		{
			this.globals = globals;
		}

		/// <summary>
		/// Creates and links the nodes on the given scene object, then calls Loaded on each.
		/// </summary>
		public void Init(GameObject owner)
		{
			Owner = owner;
			nodes.Clear();
			Wire();
			foreach (PosScriptLogic node in nodes.ToArray())
			{
				node.Loaded();
			}
		}

		/// <summary>
		/// Creates the nodes and subscribes the links. No input may run here.
		/// </summary>
		protected virtual void Wire()
		{
		}

		protected void Declare<T>(string name, T defaultValue, bool persistent)
		{
			ContextVariable variable = new ContextVariable(name, typeof(T), defaultValue, persistent);
			variables.Add(variable);
			variablesByName.Add(name, variable);
		}

		/// <summary>
		/// A persistent inventory item variable; the item's name is the variable's name.
		/// </summary>
		protected void DeclareItem(string name)
		{
			Declare<InventoryItem>(name, new InventoryItem(name, InventoryItemStatus.NotOwned, -1, -1), true);
		}

		protected T Node<T>() where T : PosScriptLogic, new()
		{
			T node = new T();
			nodes.Add(node);
			return node;
		}

		/// <summary>
		/// Gets or adds a component node on the named scene object, or on the owner when the name
		/// is null or empty. Returns null when the object is missing.
		/// </summary>
		protected T Bind<T>(string objectName) where T : Component
		{
			GameObject target = string.IsNullOrEmpty(objectName) ? Owner : GameObject.Find(objectName);
			if (target == null)
			{
				Debug.LogWarning("Script node " + typeof(T).Name + " has no object " + objectName);
				return null;
			}
			T node = target.GetComponent<T>();
			if (node == null)
			{
				node = target.AddComponent<T>();
			}
			return node;
		}

		/// <summary>
		/// A link from an event output to the given input.
		/// </summary>
		protected static EventHandler Link(Action input)
		{
			return delegate(object sender, EventArgs e)
			{
				input();
			};
		}

		private ContextVariable Find(string name)
		{
			ContextVariable variable;
			if (name != null && variablesByName.TryGetValue(name, out variable))
			{
				return variable;
			}
			if (globals != null)
			{
				return globals.Find(name);
			}
			throw new KeyNotFoundException("No script variable named " + name);
		}
	}
}
