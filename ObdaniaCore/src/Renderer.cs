namespace Obdania.Core
{
	class Renderer
	{
		// Performance: iterate by scanline
		internal static void RenderAlphaToOpaque(CompositeAccessor src, Accessor srcAlpha, CompositeAccessor dest)
		{
			int width = src.Width;
			int height = src.Height;
			byte[] srcBuffer = new byte[width];
			byte[] destBuffer = new byte[width];
			byte[] alphaBuffer = new byte[width];

			for (int y = 0; y < height; y++)
			{
				// One alpha row is shared by all three channels, and the source and destination
				// buffers are reused for each channel in turn.
				srcAlpha.Read(y, alphaBuffer);
				BlendAlphaToOpaque(y, src.Red, dest.Red, srcBuffer, alphaBuffer, destBuffer);
				BlendAlphaToOpaque(y, src.Green, dest.Green, srcBuffer, alphaBuffer, destBuffer);
				BlendAlphaToOpaque(y, src.Blue, dest.Blue, srcBuffer, alphaBuffer, destBuffer);
			}
		}

		private static void BlendAlphaToOpaque(int index, Accessor src, Accessor dest,
			byte[] srcBuffer, byte[] alphaBuffer, byte[] destBuffer)
		{
			src.Read(index, srcBuffer);
			dest.Read(index, destBuffer);

			for (int i = 0; i < destBuffer.Length; i++)
			{
				destBuffer[i] = Pixel8.Blend(srcBuffer[i], destBuffer[i], alphaBuffer[i]);
			}

			dest.Write(index, destBuffer);
		}

		// Performance: iterate by scanline
		internal static void RenderAlphaToAlpha(CompositeAccessor src, Accessor srcAlpha, CompositeAccessor dest)
		{
			int width = src.Width;
			int height = src.Height;
			byte[] srcBuffer = new byte[width];
			byte[] destBuffer = new byte[width];
			byte[] srcAlphaBuffer = new byte[width];
			byte[] destAlphaBuffer = new byte[width];
			byte[] outputAlphaBuffer = new byte[width];

			for (int y = 0; y < height; y++)
			{
				// Read both src and dest alpha
				srcAlpha.Read(y, srcAlphaBuffer);
				dest.Alpha.Read(y, destAlphaBuffer);

				// Compute the dest alpha used in the blend
				for (int i = 0; i < outputAlphaBuffer.Length; i++)
				{
					// The destination weight becomes destA * (1 - srcA), so srcA 255 gives 0 and
					// srcA 0 keeps destA.
					destAlphaBuffer[i] = Pixel8.Multiply(destAlphaBuffer[i], (byte) (255 - srcAlphaBuffer[i])); // use pre-inverted alpha masks
					// The sum is at most srcA + (255 - srcA) before truncation, so it cannot
					// overflow a byte.
					outputAlphaBuffer[i] = (byte) (srcAlphaBuffer[i] + destAlphaBuffer[i]);
				}
				// The weight left in destAlphaBuffer is still needed by the colour blends below,
				// and only the output buffer is written.
				dest.Alpha.Write(y, outputAlphaBuffer);


				BlendAlphaToAlpha(y, src.Red, dest.Red, srcBuffer, srcAlphaBuffer, destBuffer, destAlphaBuffer, outputAlphaBuffer);
				BlendAlphaToAlpha(y, src.Green, dest.Green, srcBuffer, srcAlphaBuffer, destBuffer, destAlphaBuffer, outputAlphaBuffer);
				BlendAlphaToAlpha(y, src.Blue, dest.Blue, srcBuffer, srcAlphaBuffer, destBuffer, destAlphaBuffer, outputAlphaBuffer);
			}
		}

		private static void BlendAlphaToAlpha(int index, Accessor src, Accessor dest,
			byte[] srcBuffer, byte[] srcAlphaBuffer, byte[] destBuffer, byte[] preAlphaBuffer, byte[] outAlphaBuffer)
		{
			src.Read(index, srcBuffer);
			dest.Read(index, destBuffer);

			for (int x = 0; x < destBuffer.Length; x++)
			{
				if (outAlphaBuffer[x] != 0)
				{
					// This is the weighted colour divided by the output alpha; for example src 200
					// at 255 over dest 100 at weight 0 gives 200.
					destBuffer[x] = (byte) ((srcBuffer[x] * srcAlphaBuffer[x] + destBuffer[x] * preAlphaBuffer[x]) / outAlphaBuffer[x]);
				}
				else
				{
					// A fully transparent result gets colour 0.
					destBuffer[x] = 0; // don't divide by zero
				}
			}

			dest.Write(index, destBuffer);

			// Source A == Fully opaque
			// Dest A = 90% opaque
			// Output A = 100% opaque
			// Output R = Source.R * 1.0 + Dest.R * 0.1      | Normalize to 100% opaque
			//          = Source.R * 1.0 + Dest.R * 0.1 / 1.0
			// where 1.0 == Output.A 
			//      
			// Output = Source * Opacity + Dest * (1 - Opacity)
			// Output = Source * (Source.A / Output.A) + Dest.R * (Dest.A / Output.A)
		}
	}
}
