// The project's own stand-in for the SdlDotNet library: only the members that the game calls,
// handing on to SDL 1.2 through Tao.Sdl.
using System;
using System.Collections.Generic;
using Tao.Sdl;

namespace SdlDotNet
{
	public static class Mixer
	{
		/// <summary>
		/// Opens the audio on first use, then allocates this many mixing channels.
		/// </summary>
		public static int ChannelsAllocated
		{
			set
			{
				Video.Require(Sdl.SDL_INIT_AUDIO);
				if (SdlMixer.Mix_QuerySpec(out _, out _, out _) == 0
					&& SdlMixer.Mix_OpenAudio(SdlMixer.MIX_DEFAULT_FREQUENCY, (short)SdlMixer.MIX_DEFAULT_FORMAT, 2, 1024) != 0)
				{
					throw new InvalidOperationException(Sdl.SDL_GetError());
				}
				SdlMixer.Mix_AllocateChannels(value);
			}
		}
	}

	/// <summary>
	/// A sound loaded from a file; it is freed when collected, but not while a channel plays it.
	/// </summary>
	public class Sound
	{
		static readonly Dictionary<int, Sound> playing = new Dictionary<int, Sound>();
		readonly IntPtr chunk;

		public Sound(string file)
		{
			chunk = Video.Checked(SdlMixer.Mix_LoadWAV(file));
		}

		~Sound()
		{
			if (chunk != IntPtr.Zero)
			{
				SdlMixer.Mix_FreeChunk(chunk);
			}
		}

		public void Play()
		{
			int channel = SdlMixer.Mix_PlayChannel(-1, chunk, 0);
			if (channel >= 0)
			{
				playing[channel] = this;
			}
		}
	}
}
