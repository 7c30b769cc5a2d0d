// Stand-in for MG.GIF's decoder: hands the work on to StbImageSharp and returns each frame, bottom row first.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;

namespace MG.GIF
{
    public class Decoder : IDisposable
    {
        readonly IEnumerator<AnimatedFrameResult> frames;

        public Decoder(byte[] data)
        {
            frames = ImageResult.AnimatedGifFramesFromStream(new MemoryStream(data), ColorComponents.RedGreenBlueAlpha).GetEnumerator();
        }

        // The next frame, or null after the last.
        public Image NextImage()
        {
            if (!frames.MoveNext())
                return null;
            var frame = frames.Current;
            return new Image { Width = frame.Width, Height = frame.Height, Delay = frame.DelayInMs, RawImage = Texture2D.ToPixels(frame.Data, frame.Width, frame.Height) };
        }

        public void Dispose() => frames.Dispose();
    }
}
