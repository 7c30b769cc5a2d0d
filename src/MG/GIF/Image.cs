/*
 * Holds one decoded GIF frame as a width, height, delay and pixel array, and turns it into an
 * unfiltered, clamped Texture2D without mipmaps.
 */
using UnityEngine;
using System;

namespace MG.GIF
{
    public class Image : ICloneable
    {
        public int Width;
        public int Height;
        public int Delay;
        public Color32[] RawImage;

        public Image()
        {

        }
        public Image(Image img)
        {
            this.Width = img.Width;
            this.Height = img.Height;
            this.Delay = img.Delay;
            // The pixel array is cloned, so the copy's pixels can change without touching the
            // source frame.
            this.RawImage = img.RawImage != null ? (Color32[])img.RawImage.Clone() : null;
        }

        public object Clone()
        {
            return new Image(this);
        }

        public Texture2D CreateTexture()
        {
            Texture2D texture = new Texture2D(Width, Height, TextureFormat.ARGB32, false);
            texture.filterMode = FilterMode.Point;
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.SetPixels32(RawImage);
            texture.Apply();
            return texture;
        }
    }
}
