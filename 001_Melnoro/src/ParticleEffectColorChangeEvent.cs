/*
 * Sets a particle system's start color when the event plays. The target is found by its stored
 * name or, when an argument is chosen, by a name read from PosScript.GlobalContext. Start turns
 * the chosen argument into one of four flags, which Play then reads.
 */
using UnityEngine;

public class ParticleEffectColorChangeEvent : GameEvent
{	
		public enum ArgsEnum
		{
				None,
				Arg1,
				Arg2,
				Arg3,
				Arg4
		}
		
		public bool muteEvent = false;
		public GameObject obj;
		public string objName;
		public Color newColor;
		private bool usingArg = false;
		public ArgsEnum Argument;
		private bool argument1 = false;
		private bool argument2 = false;
		private bool argument3 = false;
		private bool argument4 = false;

		public override void Reload ()
		{
				if (obj && obj.name != objName) {
						objName = obj.name;
				}
		}

		public void Start ()
		{
				if (!muteEvent) {
						// Runs once, so changing Argument afterwards has no effect; None leaves
						// every flag false.
						switch (Argument) {
						case ArgsEnum.None:
								usingArg = false;
								break;
						case ArgsEnum.Arg1:
								argument1 = true;
								break;
						case ArgsEnum.Arg2:
								argument2 = true;
								break;
						case ArgsEnum.Arg3:
								argument3 = true;
								break;
						case ArgsEnum.Arg4:
								argument4 = true;
								break;
						}
				}
		}

		public override void Play ()
		{
				if (!muteEvent) {
						if (argument1 || argument2 || argument3 || argument4) {
								// Once set, usingArg stays true for the rest of the event's life.
								usingArg = true;
						}
						if (usingArg) {
								if (argument1) {
										// Each ArgN reads the key "EventArgN"; for example, Arg2
										// reads "EventArg2".
										objName = PosScript.GlobalContext.Get<string> ("EventArg1");
								}
								if (argument2) {
										objName = PosScript.GlobalContext.Get<string> ("EventArg2");
								}
								if (argument3) {
										objName = PosScript.GlobalContext.Get<string> ("EventArg3");
								}
								if (argument4) {
										objName = PosScript.GlobalContext.Get<string> ("EventArg4");
								}
						}
						// With an argument, the object is looked up again on every play, since the
						// name may differ each time.
						if (!obj || usingArg) {
								obj = GameObject.Find (objName);
						}
						if (obj && obj.GetComponent<ParticleSystem> () != null) {
								obj.GetComponent<ParticleSystem>().startColor= newColor;
						}
				}
				base.Play ();
		}

		public override void UpdateState ()
		{
		}
		
		public override void Stop ()
		{


				base.Stop ();
		}
}
