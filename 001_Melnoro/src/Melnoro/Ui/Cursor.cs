using System.Collections.Generic;
using UnityEngine;
using System;

namespace Melnoro.Ui {

	/// <summary>
	/// A cursor with normal, hover and active states, each either a single texture or a frame list,
	/// plus an optional overlay that orbits the cursor.
	/// </summary>
	public class Cursor : ICursor, IDisposable
	{

		public string Name { get; set; }
		public string Type { get; set; }
		public Vector3 RotatingOverlayCoords { get; set; }
		public Vector2 HotSpot { 
			get 
			{
				// float.MinValue marks the hotspot as unset; it then falls back to the texture
				// center, or 16,16 with no texture, and the result is stored.
				if( hotSpot.x==float.MinValue )	// if is not set the cursor might be shown outoside the Screen
				{
					Texture2D texture = Normal;
					if( texture==null )
					{
						hotSpot.x = hotSpot.y = 16;
					}
					else
					{
						hotSpot.x = texture.width/2.0f;
						hotSpot.y = texture.height/2.0f;
					}
				}
				return hotSpot;
			}
			set
			{
				hotSpot = value;
			}
		}

		public Texture2D Normal {
			get {
				if(normal!=null)
					CheckLanguage(normal, normalTextures);
				// A list whose first entry is null counts as empty, so null textures passed to the
				// first constructor return null.
				if (normalTextures.Count != 0 && normalTextures [0] != null) {
					if (normalTextures.Count > 1) {
						int frame = 0;
						if (normalTime > normalFirstFrameTime) {
							// The first frame holds for FirstFrameTime seconds and later frames
							// for OtherFrameTime; e.g. with 1.0 and 0.1, 1.25s elapsed gives frame
							// 2.
							frame = Mathf.FloorToInt ((normalTime - normalFirstFrameTime) / normalOtherFrameTime);
							if (frame >= normalTextures.Count) {
								frame = 0;
								// Past the last frame the timer resets, so the long first-frame
								// hold repeats on every loop.
								normalTime = 0;
							}
						}
						// Time advances on each read, so reading the getter more than once per
						// frame speeds up the animation.
						normalTime += Time.deltaTime;
						return normalTextures [frame];
					} else {
						return normalTextures [0];
					}
				}
				return null;
			}
			set {
				// Assigning a texture drops all animation frames and leaves a single static frame.
				normalTextures.Clear();
				normalTextures.Add(value);
			}
		}

		protected string normal;
		protected List<Texture2D> normalTextures = new List<Texture2D>();
		protected float normalFirstFrameTime = 1.0f;
		protected float normalOtherFrameTime = 0.1f;
		protected float normalTime;

		public Texture2D Hover {
			get {
				if(hover!=null)
					CheckLanguage(hover, hoverTextures);
				if (hoverTextures.Count != 0 && hoverTextures [0] != null) {
					if (hoverTextures.Count > 1) {
						int frame = 0;
						if (hoverTime > hoverFirstFrameTime) {
							frame = Mathf.FloorToInt ((hoverTime - hoverFirstFrameTime) / hoverOtherFrameTime);
							if (frame >= hoverTextures.Count) {
								frame = 0;
								hoverTime = 0;
							}
						}
						hoverTime += Time.deltaTime;
						return hoverTextures [frame];
					} else {
						return hoverTextures [0];
					}
				}
				return null;
			}
			set {
				hoverTextures.Clear();
				hoverTextures.Add(value);
			}
		}
		protected string hover;
		protected List<Texture2D> hoverTextures = new List<Texture2D>();
		protected float hoverFirstFrameTime = 1.0f;
		protected float hoverOtherFrameTime = 0.1f;
		protected float hoverTime;

		public Texture2D Active {
			get {
				if(active!=null)
					CheckLanguage(active, activeTextures);
				if (activeTextures.Count != 0 && activeTextures [0] != null) {
					if (activeTextures.Count > 1) {
						int frame = 0;
						if (activeTime > activeFirstFrameTime) {
							frame = Mathf.FloorToInt ((activeTime - activeFirstFrameTime) / activeOtherFrameTime);
							if (frame >= activeTextures.Count) {
								frame = 0;
								activeTime = 0;
							}
						}
						activeTime += Time.deltaTime;
						return activeTextures [frame];
					} else {
						return activeTextures [0];
					}
				}
				return null;
			}
			set {
				activeTextures.Clear();
				activeTextures.Add(value);
			}
		}
		protected string active;
		protected List<Texture2D> activeTextures = new List<Texture2D>();
		protected float activeFirstFrameTime = 1.0f;
		protected float activeOtherFrameTime = 0.1f;
		protected float activeTime;

		protected string rotatingOverlay;
		protected Texture2D rotatingOverlayTexture;
		public Texture2D RotatingOverlay {
			get {
				if(rotatingOverlay!=null)
					return CheckLanguage(rotatingOverlay, ref rotatingOverlayTexture);
				return rotatingOverlayTexture;
			}
			set {
				rotatingOverlayTexture = value;
			}
		}
		/// <summary>
		/// Changing the name clears the cached texture so the next read loads the new one.
		/// </summary>
		public string RotatingOverlayName {
			get {
				return rotatingOverlay;
			}
			set {
				rotatingOverlay = value;
				rotatingOverlayTexture = null;
			}
		}
		public float RotatingOverlaySpeed{ get; set; }

		/// <summary>
		/// Sentinel for "not set", resolved lazily in HotSpot.
		/// </summary>
		protected Vector2 hotSpot = new Vector2(float.MinValue, float.MinValue);

		protected static Texture2D GetTexture(string name, ref Texture2D texRef)
		{
			if (texRef == null)
			{
				texRef = Resources.Load("Cursors/" + name, typeof(Texture2D)) as Texture2D;
			}

			return texRef;
		}

		protected static void GetTextures(string name, List<Texture2D> texRefs)
		{
			// Loads only when the list is empty or starts with null; an existing list is kept.
			if (texRefs.Count == 0 || texRefs [0] == null) {
				texRefs.Clear ();
				// Every Texture2D under the path becomes one frame, in the order LoadAll returns
				// them.
				UnityEngine.Object[] texs = Resources.LoadAll ("Cursors/" + name);
				foreach (UnityEngine.Object t in texs) {
					Texture2D rt = t as Texture2D;
					if (rt != null) {
						texRefs.Add (rt);
					}
				}
			}
		}

		/// <summary>
		/// Keyed by texture name and holds the language each name was last resolved for; an empty
		/// entry forces the first lookup.
		/// </summary>
		private Dictionary<string, string> LastLanguageMap = new Dictionary<string, string>();

		private Texture2D CheckLanguage(string name, ref Texture2D texRef)
		{
			if(!LastLanguageMap.ContainsKey(name))
				LastLanguageMap.Add(name, string.Empty);

			//If ther language has changed or the texture is null
			if (LastLanguageMap[name] != PosPrefsManager.GetGameplayLanguage() || texRef == null)
			{
				//if the translator has our texture
				if (PosTranslator.HasTexture(name))
				{
					//get it directly
					texRef = PosTranslator.GetTexture2D(name);
				}
				else
				{
					//else try to get it from the resources folder
					GetTexture(name, ref texRef);
				}
				//set the last used language
				LastLanguageMap[name] = PosPrefsManager.GetGameplayLanguage();
			}

			//on next frame LastLanguage == Language and nothing is called
			//only if the language changes we repeat the calls ^

			return texRef;
		}

		/// <summary>
		/// Translator textures replace the list with at most one frame, so localized cursors do not
		/// animate.
		/// </summary>
		private void CheckLanguage(string name, List<Texture2D> texRefs)
		{
			if(!LastLanguageMap.ContainsKey(name))
				LastLanguageMap.Add(name, string.Empty);

			//If ther language has changed or the texture is null
			if (LastLanguageMap[name] != PosPrefsManager.GetGameplayLanguage() || texRefs.Count == 0 || texRefs [0] == null)
			{
				//if the translator has our texture
				if (PosTranslator.HasTexture(name))
				{
					texRefs.Clear ();
					Texture2D rt = PosTranslator.GetTexture2D(name);
					//get it directly
					if(rt!=null)
						texRefs.Add (rt);
				}
				else
				{
					//else try to get it from the resources folder
					GetTextures(name, texRefs);
				}
				//set the last used language
				LastLanguageMap[name] = PosPrefsManager.GetGameplayLanguage();
			}

			//on next frame LastLanguage == Language and nothing is called
			//only if the language changes we repeat the calls ^
		}

		//Rotating overlay
		private float currentAngle = 0.0f;

		public Cursor(string name, string type, Texture2D normal, Texture2D hover, Texture2D active, Vector2 hotSpot)
		{
			Name = name;
			Type = type;
			normalTextures.Clear ();
			normalTextures.Add (normal);
			hoverTextures.Clear ();
			hoverTextures.Add (hover);
			activeTextures.Clear ();
			activeTextures.Add (active);
			this.hotSpot = hotSpot;
		}

		public Cursor(string name, string type, string normalName, float normalFirstFrame, float normalOtherFrame, string hoverName, float hoverFirstFrame, float hoverOtherFrame, string activeName, float activeFirstFrame, float activeOtherFrame, Vector2 hotSpot)
		{
			Name = name;
			Type = type;
			normal = normalName;
			normalFirstFrameTime = normalFirstFrame;
			normalOtherFrameTime = normalOtherFrame;
			hover = hoverName;
			hoverFirstFrameTime = hoverFirstFrame;
			hoverOtherFrameTime = hoverOtherFrame;
			active = activeName;
			activeFirstFrameTime = activeFirstFrame;
			activeOtherFrameTime = activeOtherFrame;
			this.hotSpot = hotSpot;
		}

		public int rows = 1;
		public int columns = 1;
		public int fps = 0;
		private float frame;
		private Rect spriteRect = new Rect(0, 0, 1, 1);
		public virtual void Draw( Vector3 inputMousePos, bool isHover, bool isActive, bool overridePos, string hoverText )
		{
			//get the texture we need
			Texture2D t = Normal;
			//if we are active then we show the active if we have it
			if( isActive && Active!=null )
				t = Active;
			//if we are hover we show the hover if we have it
			else if( isHover && Hover!=null )
				t = Hover;
			//if not, we show the normal state

			//if none of the above, continue without drawing
			if(t==null)
				return;

			//calculate the scale factor
			float scaleFactor = PosUiFitter.GetScaleFactor();
			//if we should overrid, we use the correct x/y coords
			if (overridePos) {
				// The cursor is pinned to the top-right corner using one sprite cell; y is flipped
				// below into GUI space.
				inputMousePos.x = Screen.width - t.width * spriteRect.width;
				inputMousePos.y = t.height * spriteRect.height;
			}

			//calc the draw rect
			Rect drawRect = DrawRectForPosition( new Vector2(inputMousePos.x, Screen.height - inputMousePos.y) );
			//if the fps is above 0 we need to draw the correct part of the texture
			if (fps > 0) {
				// The full rect only before the first Animate call, so the whole sheet is not
				// drawn in that frame.
				if(spriteRect.width!=1 || spriteRect.height!=1)
					GUI.DrawTextureWithTexCoords (drawRect, t, spriteRect);
			}
			else	//Draw the texture normally
				GUI.DrawTexture( drawRect, t );

			//Draw overlay texture
			if(RotatingOverlay!=null)
			{
				// x and y give the orbit center relative to the cursor's top-left corner, and z
				// gives the orbit radius, all scaled.
				Vector3 radialCenter = RotatingOverlayCoords * scaleFactor;
				float overlayRadialDistance = radialCenter.z;
				float xCenter = (Mathf.Cos(currentAngle) * overlayRadialDistance) + radialCenter.x + drawRect.x;
				float yCenter = (Mathf.Sin(currentAngle) * overlayRadialDistance) + radialCenter.y + drawRect.y;
				float overlayW = RotatingOverlay.width * scaleFactor;
				float overlayH = RotatingOverlay.height * scaleFactor;
				Rect overlayDrawRect = new Rect(xCenter - overlayW * 0.5f, yCenter - overlayH * 0.5f, overlayW, overlayH);
				GUI.DrawTexture(overlayDrawRect, RotatingOverlay);

				// Angle is in radians and advances per draw call, not per second, so the speed
				// depends on frame rate.
				currentAngle += RotatingOverlaySpeed;
			}

			//If we need to draw the text, we draw it at the top left corner of the cursor
			if (hoverText != null && hoverText.Length > 0)
				PosUiHotspots.DrawHotspot( hoverText, new Vector3(drawRect.x, drawRect.y - 2 * scaleFactor), TextAnchor.LowerLeft );
		}

		public virtual void Animate( float deltaTime ){
			//if we have defined the fps we need to animate the spritesheet
			if (fps > 0) {
				//first we calculate the frame we should be showing now
				frame += fps * deltaTime;
				//if the frame reaches the count of rows and columns we substract the total count to go back to the first frame
				if (frame >= rows * columns) {
					// Subtracting keeps the fractional part so timing carries over the wrap; a
					// single subtraction assumes less than one full loop per call.
					frame -= rows * columns;
				}

				//we get the integer part of the number
				int f1 = Mathf.FloorToInt (frame);

				//we calculate which column is the frame in ( the module of total columns should be returned. columns are calculated from left to right )
				int col = f1 % columns;
				//rows are calcuated from top to bottom with modules, but we need to be able to calculate the uv
				//each row is calculated from bottom to top so we get a number from top to bottom, and then we need the
				//inverted value ( count - 1 - value )
				int row = rows - 1 - (f1 / columns);
				//we assign the new rect of the frame
				spriteRect = new Rect((col * 1.0f) / columns, (row * 1.0f) / rows, 1.0f / columns, 1.0f / rows);
			}
		}

		public virtual Rect DrawRectForPosition(Vector2 mp)
		{
			float f = PosUiFitter.GetScaleFactor();
			Vector2 texOffset = new Vector2(HotSpot.x * f, HotSpot.y * f);
			// Size always comes from the Normal texture, divided into sheet cells; if Normal is
			// null this throws.
			return new Rect(mp.x - texOffset.x, mp.y - texOffset.y, Normal.width * f / columns, Normal.height * f / rows);
		}

		public void Dispose() 
		{
			//we need to dispose the textures
			if (normal != null) {
				if (normalTextures.Count > 0) {

					foreach (Texture2D t in normalTextures) {
						if (t != null) {
							Resources.UnloadAsset (t);
						}
					}
					normalTextures.Clear ();
				}
			}

			if (hover != null) {
				if (hoverTextures.Count > 0) {

					foreach (Texture2D t in hoverTextures) {
						if (t != null) {
							Resources.UnloadAsset (t);
						}
					}
					hoverTextures.Clear ();
				}
			}

			if (active != null) {
				if (activeTextures.Count > 0) {

					foreach (Texture2D t in activeTextures) {
						if (t != null) {
							Resources.UnloadAsset (t);
						}
					}
					activeTextures.Clear ();
				}
			}

			// Only an overlay loaded by name is unloaded, as with the state textures.
			if (rotatingOverlay != null && rotatingOverlayTexture != null) {
				Resources.UnloadAsset (rotatingOverlayTexture);
				rotatingOverlayTexture = null;
			}
		}
	}

}
