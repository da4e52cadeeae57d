using UnityEngine;

/// <summary>
/// A full-screen picture over the game, opened and closed by the Image Displayer nodes. The
/// texture is read from Resources by its name.
/// </summary>
public static class ImageDisplayer
{
	private static ImageDisplayerLayer layer;

	/// <summary>
	/// Shows the texture, replacing a picture already shown. ShowBlack fills the screen black
	/// behind it; the stretch flags fit it to the screen, to its width or to its height (else it
	/// keeps its size, centred); ShowExit draws a close button; without PassesClicks the picture
	/// takes every click.
	/// </summary>
	public static void OpenImageDisplayer(string textureName, bool showBlack, bool stretchToFit, bool stretchToFitWidth, bool stretchToFitHeight, bool showExit, int depth, bool passesClicks)
	{
		Texture2D texture = Resources.Load(textureName, typeof(Texture2D)) as Texture2D;
		if (texture == null)
		{
			Debug.LogWarning("Image displayer: no texture " + textureName);
		}

		if (layer == null)
		{
			layer = PosGuiLayers.CreateGUILayer<ImageDisplayerLayer>("Image Displayer");
		}
		layer.texture = texture;
		layer.showBlack = showBlack;
		layer.stretchToFit = stretchToFit;
		layer.stretchToFitWidth = stretchToFitWidth;
		layer.stretchToFitHeight = stretchToFitHeight;
		layer.showExit = showExit;
		layer.depth = depth;
		layer.passesClicks = passesClicks;
		layer.enabled = true;
	}

	public static void CloseImageDisplayer()
	{
		if (layer != null)
		{
			layer.enabled = false;
			layer.texture = null;
		}
	}

	/// <summary>
	/// The GUI layer that draws the picture while enabled.
	/// </summary>
	private class ImageDisplayerLayer : MonoBehaviour
	{
		public Texture2D texture;
		public bool showBlack;
		public bool stretchToFit;
		public bool stretchToFitWidth;
		public bool stretchToFitHeight;
		public bool showExit;
		public int depth;
		public bool passesClicks;
		private Texture2D black;

		public void OnGUI()
		{
			GUI.depth = depth;
			Rect screen = new Rect(0, 0, Screen.width, Screen.height);

			if (showBlack)
			{
				if (black == null)
				{
					black = new Texture2D(1, 1);
					black.SetPixel(0, 0, Color.black);
					black.Apply();
				}
				GUI.DrawTexture(screen, black);
			}

			if (texture != null)
			{
				GUI.DrawTexture(PictureRect(screen), texture);
			}

			if (showExit)
			{
				float size = 64f * PosUiFitter.GetScaleFactor();
				if (GUI.Button(new Rect(screen.width - size, 0, size, size), "X"))
				{
					CloseImageDisplayer();
					return;
				}
			}

			Event current = Event.current;
			if (!passesClicks && (current.type == EventType.MouseDown || current.type == EventType.MouseUp))
			{
				current.Use();
			}
		}

		/// <summary>
		/// The picture's rect: fitted to the screen as its flags say and centred.
		/// </summary>
		private Rect PictureRect(Rect screen)
		{
			float width = texture.width;
			float height = texture.height;
			if (stretchToFit)
			{
				width = screen.width;
				height = screen.height;
			}
			else if (stretchToFitWidth)
			{
				height = height * screen.width / width;
				width = screen.width;
			}
			else if (stretchToFitHeight)
			{
				width = width * screen.height / height;
				height = screen.height;
			}
			return new Rect((screen.width - width) / 2f, (screen.height - height) / 2f, width, height);
		}
	}
}
