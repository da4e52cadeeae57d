/*
 * Writes PNG thumbnails of textures into a Gallery folder under Application.persistentDataPath and
 * adds the scaled images to the main menu's concept and behind-the-scenes slot lists.
 * LoadGalleryImages handles each texture only once. CreateGalleryThumbnail crops, scales and
 * writes the file, and ScaleTexture leaves its result in the static texture field that
 * LoadGalleryImages then adds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melnoro.Gameplay;
using Melnoro.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;

public class MelsaRixSaveGallery : MonoBehaviour
{
	public static MelsaRixSaveGallery melsaRixSaveGallery;
	
	private static Texture2D texture;
	
	private static readonly HashSet<Texture2D> processedTextures = new HashSet<Texture2D>();
	
	public static void LoadGalleryImages(Texture2D t)
	{
		// HashSet.Add returns false for a texture seen before, so repeat calls stop here.
		if (!processedTextures.Add(t))
		{
			Debug.Log("Skipping gallery image.");
			return;
		}
		
		if (MelsaRixMainMenu.conceptSlots.Contains(t))
		{
			Debug.Log("Skipping gallery image.");
		}
		else
		{
			Debug.Log ("2" + t);
			CreateGalleryThumbnail(t);
			// texture holds the image from the last ScaleTexture call, which is the thumbnail just
			// made.
			MelsaRixMainMenu.conceptSlots.Add(texture);
		}
		
		if (MelsaRixMainMenu.behindSceneSlots.Contains(t))
		{
			Debug.Log("Skipping gallery image.");
		}
		else
		{
			Debug.Log ("2" + t);
			CreateGalleryThumbnail(t);
			MelsaRixMainMenu.behindSceneSlots.Add(texture);
		}
	}
	
		private static void CreateGalleryThumbnail(Texture2D t)
		{
			Debug.Log ("3" + t);
		if (!Directory.Exists(Application.persistentDataPath + "/Gallery"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Gallery");
		}
		// FileMode.Create overwrites any earlier file with the same name.
		Stream stream = new FileStream(Application.persistentDataPath + "/Gallery/" + t.name + ".png", FileMode.Create);
		int width = Mathf.FloorToInt (t.width);
		// Keeps the full width and the bottom height/1.6 rows, since GetPixels counts from the
		// bottom-left; for example, 1920x1200 becomes 1920x750.
		int height = Mathf.FloorToInt (t.height / 1.6f);
		Color[] colorsFromImage = t.GetPixels (0, 0, width, height);
		Texture2D image = new Texture2D (width, height);
			image.SetPixels (colorsFromImage);
			image.Apply ();
		
		// Scaled Texture
		Texture2D scaledImage = ScaleTexture (image, 240, 150);
		Object.Destroy (image);
		
			byte[] pngBytes = scaledImage.EncodeToPNG();
			stream.Write(pngBytes, 0, pngBytes.Length);
		stream.Close();
	}
	
	private static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
	{
   		Texture2D scaledImage = new Texture2D(targetWidth, targetHeight, source.format, true);
    
    Color[] scaledPixels = scaledImage.GetPixels(0);

    // Calculate source pixel offsets
    float pixelOffsetX = 1f / source.width * ((float)source.width / targetWidth);
    // Both offsets reduce to 1/targetWidth and 1/targetHeight, which are steps in normalized UV
    // space.
    float pixelOffsetY = 1f / source.height * ((float)source.height / targetHeight);

    // Process all pixels
    for (int i = 0; i < scaledPixels.Length; i++) {
        // Index i maps to column i % targetWidth and row i / targetWidth; for example, with a
        // width of 240, i = 485 gives column 5 and row 2, sampled at u = 5/240 and v = 2/150.
        scaledPixels[i] = source.GetPixelBilinear(pixelOffsetX * ((float) i % targetWidth), pixelOffsetY * (Mathf.Floor((float)(i / targetWidth))));
    }

    // Apply processed pixels
    scaledImage.SetPixels(scaledPixels, 0);
	scaledImage.Apply();
		texture = scaledImage;
	return scaledImage;
		}
}
