/*
 * Swaps materials and textures on a target renderer as a sequence event. Play resolves the target
 * by name, from a global context argument, or as a named descendant of a parent object. It then
 * walks MaterialGroup, where each entry places a material into one slot of a copied material array
 * and may set that slot's render queue. Materials come from a MeshTextureSetter key, the level's
 * environment map, Resources, or the inspector. The array is written back once, then an optional
 * texture change follows. Reload keeps the name strings in step with the assigned objects so name
 * lookups still work.
 */
using UnityEngine;

/// <summary>
/// One slot change: materialIndex picks the renderer's material slot. The material comes from
/// newMaterial, or, when materialArgument is not None, from a name stored in the global context
/// under that member's name.
/// </summary>
[System.Serializable]
public class MaterialChangeEventMaterial
{
	public bool useMaterialChange = false;
	public int materialIndex = 0;
	public Material newMaterial;
	/// <summary>
	/// Kept equal to newMaterial's name by Reload, and used as the environment map key.
	/// </summary>
	public string newMaterialName;
	public MaterialChangeEvent.argsEnum materialArgument = 0;
	
	/// <summary>
	/// The render queue is applied to the slot's material even when useMaterialChange is off, so an
	/// entry can adjust the queue alone.
	/// </summary>
	public bool useRenderQueue = false;
	public int renderQueue = 0;
}

[System.Serializable]
public class MaterialChangeEventTexture
{
	public bool useTextureChange = false;
	public Texture newTexture;
	public string newTextureName;
}

public class MaterialChangeEvent : GameEvent
{
	public enum argsEnum 
    {
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15
	};
	public bool muteEvent = false;
	
	public GameObject target;
	public string targetName;
	public argsEnum targetArgument = 0;
	
	public GameObject parentObj;
	public string parentObjName;
	
	public MaterialChangeEventMaterial[] MaterialGroup;
	public MaterialChangeEventTexture TextureGroup;
	
	/// <summary>
	/// Loop counter kept as a field and shared by Reload and Play; each loop resets it to 0 first.
	/// </summary>
	private int x = 0;
	private Material[] mats;
	
	/// <summary>
	/// Copies the names of assigned objects into the name strings so Play can still find them with
	/// GameObject.Find when the references are empty.
	/// </summary>
	public override void Reload ()
	{
		if(target && target.name != targetName)
		{
			targetName = target.name;
		}
		
		if(parentObj && parentObj.name != parentObjName)
		{
			parentObjName = parentObj.name;
		}
		
		x = 0;
		
		while(x < MaterialGroup.Length)
		{
			if(MaterialGroup[x].newMaterial && !MaterialGroup[x].newMaterial.name.Equals(MaterialGroup[x].newMaterialName))
			{
				MaterialGroup[x].newMaterialName = MaterialGroup[x].newMaterial.name;
			}
			x++;
		}
		
		if(TextureGroup.newTexture && TextureGroup.newTexture.name != TextureGroup.newTextureName)
		{
			TextureGroup.newTextureName = TextureGroup.newTexture.name;
		}
	}
		
	public override void Play()
	{
		if(!muteEvent) 
        {
			if(!parentObj && GameObject.Find(parentObjName) != null)
			{
				parentObj = GameObject.Find(parentObjName);
			}
			
			if(parentObj)
			{
				if(!targetArgument.ToString().Equals("None"))
				{
					targetName = PosScript.GlobalContext.Get<string>(targetArgument.ToString());
				}
				
				Transform[] transformChildren;
				// GetComponentsInChildren includes the parent itself and all descendants. When
				// several are named targetName, the last one visited wins.
				transformChildren = parentObj.transform.GetComponentsInChildren<Transform>(); 
				foreach(Transform child in transformChildren)
				{
					if(child.name == targetName)
					{
						target = child.gameObject;
					}
				}
			}
			else
			{
				// Without an argument the inspector reference is kept and Find runs only when it
				// is empty. An argument always forces a fresh name and lookup below.
				if(!target && targetArgument.ToString().Equals("None"))
				{
					target = GameObject.Find(targetName);
				}
				
				if(!targetArgument.ToString().Equals("None"))
				{
					targetName = PosScript.GlobalContext.Get<string>(targetArgument.ToString());
					target = GameObject.Find(targetName);
				}
			}
						
			if(target)
			{
				bool changeMats = true;
				
				// Renderer.materials hands back a copied array, so slot edits only show once the
				// array is assigned back after the loop.
				mats = target.GetComponent<Renderer>().materials;
				
				x = 0;
				
				while(x < MaterialGroup.Length)
				{
					if(MaterialGroup[x].useMaterialChange)
					{
						if(!MaterialGroup[x].materialArgument.ToString().Equals("None"))
						{
							string matArg = PosScript.GlobalContext.Get<string>(MaterialGroup[x].materialArgument.ToString());
							
							// A MeshTextureSetter that knows the key handles the change itself.
							// changeMats then turns false for the whole event, so no slot edits
							// from any entry are written back.
							if(target.GetComponent<MeshTextureSetter>() != null && PosTranslator.HasTexture(matArg))
							{
								target.GetComponent<MeshTextureSetter>().ChangeKey(matArg);
								changeMats = false;
							}
							else
							{
								Material dynamicMaterial = null;
								
								// The environment map is keyed by the argument value, the
								// material name. Resources falls back to
								// DynamicLoad/Materials/<level>/<argument value>.
								if(PosEnvironmentMap.HasEnvironmentMap())
								{
									// The environment map is tried first, and Resources only when
									// it returns nothing.
									dynamicMaterial = PosEnvironmentMap.GetDynamicMaterial(PosUnityHelper.GetLoadedLevelName(), matArg);
								}
								
								if(dynamicMaterial == null)
								{
									dynamicMaterial = Resources.Load("DynamicLoad/Materials/" + PosUnityHelper.GetLoadedLevelName() + "/" + PosScript.GlobalContext.Get<string>(MaterialGroup[x].materialArgument.ToString()), typeof(Material)) as Material;
								}
								
								if(dynamicMaterial != null)
								{
									mats[MaterialGroup[x].materialIndex] = dynamicMaterial;
								}
								else
								{
									// On a failed load the slot keeps its current material and the
									// loop carries on with the next entry.
									Debug.LogWarning("Unable to dynamically load material " + PosScript.GlobalContext.Get<string>(MaterialGroup[x].materialArgument.ToString()) + " was not found in DynamicLoad/Materials/" + PosUnityHelper.GetLoadedLevelName() + "/");
								}	
							}
						}	
						else
						{
							if(target.GetComponent<MeshTextureSetter>() != null && PosTranslator.HasTexture(MaterialGroup[x].newMaterial.name))
							{
								target.GetComponent<MeshTextureSetter>().ChangeKey(MaterialGroup[x].newMaterial.name);
								changeMats = false;
							}
							else
							{
								Material dynamicMaterial = null;
								
								Debug.Log("Entering this very loop");
								if(PosEnvironmentMap.HasEnvironmentMap())
								{
									// This path looks the material up by its stored name and falls
									// back to the inspector material itself.
									dynamicMaterial = PosEnvironmentMap.GetDynamicMaterial(PosUnityHelper.GetLoadedLevelName(), MaterialGroup[x].newMaterialName);	
								}
								
								if(dynamicMaterial == null)
								{
									dynamicMaterial = MaterialGroup[x].newMaterial;
								}
								
								mats[MaterialGroup[x].materialIndex] = dynamicMaterial;
							}	
						}
					}	
					
					if(MaterialGroup[x].useRenderQueue)
					{
						// This indexes the copied array, so the queue lands on whichever material
						// ended up in the slot, replaced or not.
						mats[MaterialGroup[x].materialIndex].renderQueue = MaterialGroup[x].renderQueue;
					}
					
					x++;
				}
				
				if(changeMats)
				{
					// One write-back covers every entry changed above.
					target.GetComponent<Renderer>().materials = mats;
				}
				
				if(TextureGroup.useTextureChange)
				{
					// The texture goes to the MeshTextureSetter when it knows the name. Otherwise
					// it becomes the main texture of the renderer's first material, preferring the
					// environment map over the inspector texture.
					if(target.GetComponent<MeshTextureSetter>() != null && PosTranslator.HasTexture(TextureGroup.newTexture.name))
					{
						target.GetComponent<MeshTextureSetter>().ChangeKey(TextureGroup.newTexture.name);
					}
					else
					{
						Texture dynamicTexture = null;
						if(PosEnvironmentMap.HasEnvironmentMap())
						{
							dynamicTexture = PosEnvironmentMap.GetDynamicTexture(PosUnityHelper.GetLoadedLevelName(), TextureGroup.newTextureName);
						}
						
						if(dynamicTexture == null)
						{
							dynamicTexture = TextureGroup.newTexture;
						}
						
						target.GetComponent<Renderer>().material.mainTexture = dynamicTexture;
					}	
				}
			}
		}
        base.Play ();
	}
	
	void Update()
	{
	}
	
	/// <summary>
	/// Nothing is reverted: material and texture changes stay after the event stops.
	/// </summary>
	public override void Stop()
	{
		base.Stop ();
	}
}
