// Stands in for Gma.QrCodeNet (QrCode.Net): the QR encoder and its System.Drawing renderer, as MainForm.TemplateLabels.cs
// (WriteQrCodePng) calls them. The symbol itself is built by QRCoder; this file only draws its modules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
	public enum ErrorCorrectionLevel
	{
		L,
		M,
		Q,
		H
	}

	/// <summary>The dark (true) and light modules of a QR symbol, without its quiet zone.</summary>
	public class BitMatrix
	{
		private readonly bool[,] modules;

		internal BitMatrix(bool[,] modules)
		{
			this.modules = modules;
		}

		public int Width
		{
			get { return this.modules.GetLength(0); }
		}

		public bool this[int i, int j]
		{
			get { return this.modules[i, j]; }
		}
	}

	public class QrCode
	{
		internal QrCode(BitMatrix matrix)
		{
			this.Matrix = matrix;
		}

		public BitMatrix Matrix { get; private set; }
	}

	public class QrEncoder
	{
		// QRCoder's module matrix carries a quiet zone of this many modules on each side
		private const int QrCoderQuietZone = 4;

		private readonly ErrorCorrectionLevel level;

		public QrEncoder(ErrorCorrectionLevel level)
		{
			this.level = level;
		}

		public bool TryEncode(string content, out QrCode qrCode)
		{
			qrCode = null;
			if (content == null)
			{
				return false;
			}
			QRCodeData data;
			try
			{
				using (QRCodeGenerator generator = new QRCodeGenerator())
				{
					data = generator.CreateQrCode(content, (QRCodeGenerator.ECCLevel)(int)this.level);
				}
			}
			catch (Exception)
			{
				// e.g. the text is too long for the largest symbol
				return false;
			}
			List<BitArray> rows = data.ModuleMatrix;
			int width = rows.Count - 2 * QrCoderQuietZone;
			bool[,] modules = new bool[width, width];
			for (int y = 0; y < width; y++)
			{
				for (int x = 0; x < width; x++)
				{
					modules[x, y] = rows[y + QrCoderQuietZone][x + QrCoderQuietZone];
				}
			}
			qrCode = new QrCode(new BitMatrix(modules));
			return true;
		}
	}
}

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
	public enum QuietZoneModules
	{
		Zero = 0,
		Two = 2,
		Four = 4
	}

	public class FixedModuleSize
	{
		public FixedModuleSize(int moduleSize, QuietZoneModules quietZoneModules)
		{
			this.ModuleSize = moduleSize;
			this.QuietZoneModules = quietZoneModules;
		}

		public int ModuleSize { get; private set; }

		public QuietZoneModules QuietZoneModules { get; private set; }
	}

	public class GraphicsRenderer
	{
		private readonly FixedModuleSize size;

		public GraphicsRenderer(FixedModuleSize size)
		{
			this.size = size;
		}

		/// <summary>Draws the matrix black on white, each module ModuleSize pixels, inside the quiet zone.</summary>
		public void WriteToStream(BitMatrix matrix, ImageFormat imageFormat, Stream stream)
		{
			int module = this.size.ModuleSize;
			int quiet = (int)this.size.QuietZoneModules;
			int pixels = (matrix.Width + 2 * quiet) * module;
			using (Bitmap bitmap = new Bitmap(pixels, pixels))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					for (int x = 0; x < matrix.Width; x++)
					{
						for (int y = 0; y < matrix.Width; y++)
						{
							if (matrix[x, y])
							{
								graphics.FillRectangle(Brushes.Black, (x + quiet) * module, (y + quiet) * module, module, module);
							}
						}
					}
				}
				bitmap.Save(stream, imageFormat);
			}
		}
	}
}
