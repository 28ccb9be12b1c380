using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Calbelia.Pen.Document;

namespace Calbelia.Pen.DocumentRenderer
{
	/// <summary>
	/// Draws a pen page, black ink on white, through Matrix, and saves it as an image.
	/// </summary>
	public class LDocumentRenderer
	{
		private LDocument m_Document;
		private Matrix m_Matrix = new Matrix();

		/// <summary>The page that BuildImage was given.</summary>
		public LDocument Document
		{
			get { return m_Document; }
		}

		/// <summary>The transform from page units to image pixels.</summary>
		public Matrix Matrix
		{
			get { return m_Matrix; }
		}

		public void BuildImage(LDocument doc)
		{
			m_Document = doc;
		}

		public void Save(string path, ImageFormat format)
		{
			Save(path, format, 1.0f);
		}

		/// <summary>
		/// Saves the page; quality, from 0 to 1, is used by JPEG. EMF is written by hand, since
		/// libgdiplus, the GDI+ that Mono runs on, cannot record a metafile.
		/// </summary>
		public void Save(string path, ImageFormat format, float quality)
		{
			if (format.Guid == ImageFormat.Emf.Guid)
			{
				SaveEmf(path);
				return;
			}

			Size size = Size.Ceiling(m_Document.PageSize);
			using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.Transform = m_Matrix;
					using (System.Drawing.Pen ink = new System.Drawing.Pen(Color.Black, 2))
					{
						foreach (PointF[] stroke in m_Document.Strokes)
						{
							if (stroke.Length > 1)
								g.DrawLines(ink, stroke);
						}
					}
				}

				if (format.Guid == ImageFormat.Jpeg.Guid)
				{
					ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
					EncoderParameters parameters = new EncoderParameters(1);
					parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)(quality * 100));
					bitmap.Save(path, jpeg, parameters);
				}
				else
				{
					bitmap.Save(path, format);
				}
			}
		}

		/// <summary>
		/// Writes an enhanced metafile: EMR_HEADER, one EMR_POLYLINE for each stroke, EMR_EOF.
		/// </summary>
		private void SaveEmf(string path)
		{
			const int HeaderSize = 88, EofSize = 20;
			Size size = Size.Ceiling(m_Document.PageSize);
			int bytes = HeaderSize + EofSize, records = 2;
			foreach (PointF[] stroke in m_Document.Strokes)
			{
				bytes += 28 + 8 * stroke.Length;
				records++;
			}

			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				w.Write(1);                                  // EMR_HEADER
				w.Write(HeaderSize);
				WriteRect(w, new Rectangle(Point.Empty, size));  // bounds, in pixels
				WriteRect(w, new Rectangle(0, 0, size.Width * 2540 / 96, size.Height * 2540 / 96)); // frame, in 0.01 mm
				w.Write(0x464D4520);                         // " EMF"
				w.Write(0x10000);                            // version
				w.Write(bytes);
				w.Write(records);
				w.Write((short)1);                           // handles
				w.Write((short)0);
				w.Write(0);                                  // no description
				w.Write(0);
				w.Write(0);                                  // no palette
				w.Write(size.Width);                         // reference device, in pixels
				w.Write(size.Height);
				w.Write(size.Width * 254 / 960);             // and in millimetres at 96 dpi
				w.Write(size.Height * 254 / 960);

				foreach (PointF[] stroke in m_Document.Strokes)
				{
					PointF[] points = (PointF[])stroke.Clone();
					m_Matrix.TransformPoints(points);
					Point[] pixels = Array.ConvertAll(points, Point.Round);
					Rectangle bounds = Rectangle.Empty;
					if (pixels.Length > 0)
					{
						bounds = new Rectangle(pixels[0], Size.Empty);
						foreach (Point p in pixels)
							bounds = Rectangle.Union(bounds, new Rectangle(p, Size.Empty));
					}
					w.Write(4);                              // EMR_POLYLINE
					w.Write(28 + 8 * pixels.Length);
					WriteRect(w, bounds);
					w.Write(pixels.Length);
					foreach (Point p in pixels)
					{
						w.Write(p.X);
						w.Write(p.Y);
					}
				}

				w.Write(14);                                 // EMR_EOF
				w.Write(EofSize);
				w.Write(0);                                  // no palette
				w.Write(16);
				w.Write(EofSize);
			}
		}

		private static void WriteRect(BinaryWriter w, Rectangle r)
		{
			w.Write(r.Left);
			w.Write(r.Top);
			w.Write(r.Right);
			w.Write(r.Bottom);
		}
	}
}
