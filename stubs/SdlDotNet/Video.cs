// The project's own stand-in for the SdlDotNet library: only the members that the game calls,
// handing on to SDL 1.2 through Tao.Sdl.
using System;
using System.Drawing;
using Tao.Sdl;

namespace SdlDotNet
{
	/// <summary>
	/// The window: its caption, icon and a software screen surface.
	/// </summary>
	public static class Video
	{
		static Surface screen;

		public static Surface Screen
		{
			get { return screen; }
		}

		public static string WindowCaption
		{
			set
			{
				Require(Sdl.SDL_INIT_VIDEO);
				Sdl.SDL_WM_SetCaption(value, value);
			}
		}

		/// <summary>
		/// Sets a plain icon of our own; SDL wants it before the window opens.
		/// </summary>
		public static void WindowIcon()
		{
			Require(Sdl.SDL_INIT_VIDEO);
			Surface icon = new Surface(32, 32);
			icon.Fill(Color.Green);
			Sdl.SDL_WM_SetIcon(icon.Handle, null);
		}

		public static void SetVideoModeWindow(int width, int height, int bitsPerPixel, bool resizable, bool frame)
		{
			Require(Sdl.SDL_INIT_VIDEO);
			int flags = Sdl.SDL_SWSURFACE | (resizable ? Sdl.SDL_RESIZABLE : 0) | (frame ? 0 : Sdl.SDL_NOFRAME);
			screen = new Surface(Sdl.SDL_SetVideoMode(width, height, bitsPerPixel, flags), false);
		}

		/// <summary>
		/// Starts an SDL subsystem the first time that it is needed.
		/// </summary>
		internal static void Require(int subsystem)
		{
			if (Sdl.SDL_WasInit(subsystem) == 0 && Sdl.SDL_InitSubSystem(subsystem) != 0)
			{
				throw new InvalidOperationException(Sdl.SDL_GetError());
			}
		}

		/// <summary>
		/// Returns what an SDL call made, or throws SDL's error when it made nothing.
		/// </summary>
		internal static IntPtr Checked(IntPtr result)
		{
			if (result == IntPtr.Zero)
			{
				throw new InvalidOperationException(Sdl.SDL_GetError());
			}
			return result;
		}
	}
}
