// The project's own stand-in for the SdlDotNet library: only the members that the game calls,
// handing on to SDL 1.2 through Tao.Sdl.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Tao.Sdl;

namespace SdlDotNet
{
	/// <summary>
	/// An SDL surface. It frees the SDL surface that it owns when that is replaced or when it is
	/// collected; the screen is never freed.
	/// </summary>
	public class Surface
	{
		IntPtr handle;
		bool owned;

		internal Surface(IntPtr handle, bool owned)
		{
			this.handle = Video.Checked(handle);
			this.owned = owned;
		}

		public Surface(string file) : this(SdlImage.IMG_Load(file), true)
		{
		}

		public Surface(int width, int height)
			: this(Sdl.SDL_CreateRGBSurface(Sdl.SDL_SWSURFACE, width, height, 32, 0xFF0000, 0xFF00, 0xFF, 0), true)
		{
		}

		/// <summary>
		/// An independent copy of source, in its format.
		/// </summary>
		public Surface(Surface source)
			: this(Sdl.SDL_ConvertSurface(source.handle, source.Format, Marshal.ReadInt32(source.handle)), true)
		{
		}

		~Surface()
		{
			if (owned && handle != IntPtr.Zero)
			{
				Sdl.SDL_FreeSurface(handle);
			}
		}

		internal IntPtr Handle
		{
			get { return handle; }
		}

		// Tao's SDL_Surface struct is laid out for 32-bit pointers, so the fields are read from the
		// pointer itself.
		IntPtr Format
		{
			get { return Marshal.ReadIntPtr(handle, IntPtr.Size); }
		}

		public int Width
		{
			get { return Marshal.ReadInt32(handle, 2 * IntPtr.Size); }
		}

		public int Height
		{
			get { return Marshal.ReadInt32(handle, 2 * IntPtr.Size + 4); }
		}

		public Size Size
		{
			get { return new Size(Width, Height); }
		}

		public void Blit(Surface source)
		{
			Blit(source, Point.Empty);
		}

		public void Blit(Surface source, Point destination)
		{
			Blit(source, destination, new Rectangle(Point.Empty, source.Size));
		}

		public void Blit(Surface source, Point destination, Rectangle sourceArea)
		{
			Sdl.SDL_Rect from = Rect(sourceArea);
			Sdl.SDL_Rect to = Rect(new Rectangle(destination, sourceArea.Size));
			Sdl.SDL_BlitSurface(source.handle, ref from, handle, ref to);
		}

		public void Fill(Color color)
		{
			Sdl.SDL_Rect all = Rect(new Rectangle(Point.Empty, Size));
			Sdl.SDL_FillRect(handle, ref all, Sdl.SDL_MapRGB(Format, color.R, color.G, color.B));
		}

		public void Flip()
		{
			Sdl.SDL_Flip(handle);
		}

		/// <summary>
		/// Turns this surface counter-clockwise by degrees, in place.
		/// </summary>
		public void Rotate(int degrees)
		{
			Replace(SdlGfx.rotozoomSurface(handle, degrees, 1.0, SdlGfx.SMOOTHING_OFF));
		}

		/// <summary>
		/// Scales this surface by zoom, in place.
		/// </summary>
		public void Scale(double zoom)
		{
			Replace(SdlGfx.zoomSurface(handle, zoom, zoom, SdlGfx.SMOOTHING_OFF));
		}

		/// <summary>
		/// Draws the outline of box.
		/// </summary>
		public void DrawBox(Rectangle box, Color color)
		{
			SdlGfx.rectangleRGBA(handle, (short)box.Left, (short)box.Top, (short)(box.Right - 1), (short)(box.Bottom - 1), color.R, color.G, color.B, color.A);
		}

		public void DrawFilledBox(Rectangle box, Color color)
		{
			SdlGfx.boxRGBA(handle, (short)box.Left, (short)box.Top, (short)(box.Right - 1), (short)(box.Bottom - 1), color.R, color.G, color.B, color.A);
		}

		/// <summary>
		/// Pixels of this colour are left out when this surface is blitted.
		/// </summary>
		internal void SetTransparentColor(Color color)
		{
			Sdl.SDL_SetColorKey(handle, Sdl.SDL_SRCCOLORKEY, Sdl.SDL_MapRGB(Format, color.R, color.G, color.B));
		}

		void Replace(IntPtr next)
		{
			Video.Checked(next);
			if (owned)
			{
				Sdl.SDL_FreeSurface(handle);
			}
			handle = next;
			owned = true;
		}

		static Sdl.SDL_Rect Rect(Rectangle r)
		{
			return new Sdl.SDL_Rect((short)r.X, (short)r.Y, (short)r.Width, (short)r.Height);
		}
	}
}
