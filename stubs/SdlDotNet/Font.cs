// The project's own stand-in for the SdlDotNet library: only the members that the game calls,
// handing on to SDL 1.2 through Tao.Sdl.
using System;
using Tao.Sdl;

namespace SdlDotNet
{
	/// <summary>
	/// A TrueType font at one size, for TextSprite.
	/// </summary>
	public class Font
	{
		internal readonly IntPtr Handle;

		public Font(string file, int size)
		{
			if (SdlTtf.TTF_WasInit() == 0 && SdlTtf.TTF_Init() != 0)
			{
				throw new InvalidOperationException(Sdl.SDL_GetError());
			}
			Handle = Video.Checked(SdlTtf.TTF_OpenFont(file, size));
		}

		~Font()
		{
			if (Handle != IntPtr.Zero)
			{
				SdlTtf.TTF_CloseFont(Handle);
			}
		}
	}
}
