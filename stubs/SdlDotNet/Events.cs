// The project's own stand-in for the SdlDotNet library: only the members that the game calls,
// handing on to SDL 1.2 through Tao.Sdl.
using System;
using Tao.Sdl;

namespace SdlDotNet
{
	public delegate void TickEventHandler(object sender, TickEventArgs e);
	public delegate void KeyboardEventHandler(object sender, KeyboardEventArgs e);
	public delegate void MouseMotionEventHandler(object sender, MouseMotionEventArgs e);
	public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

	/// <summary>
	/// The event loop: SDL's events are raised as C# events, then Tick, once a frame.
	/// </summary>
	public static class Events
	{
		/// <summary>
		/// Milliseconds a frame; the entities move nothing on ticks under 30 ms.
		/// </summary>
		const int FramePeriod = 40;

		static bool quit;

		public static event TickEventHandler Tick;
		public static event KeyboardEventHandler KeyboardDown;
		public static event KeyboardEventHandler KeyboardUp;
		public static event MouseMotionEventHandler MouseMotion;
		public static event MouseButtonEventHandler MouseButtonDown;
		public static event MouseButtonEventHandler MouseButtonUp;

		/// <summary>
		/// Runs until QuitApplication is called or the window is closed.
		/// </summary>
		public static void Run()
		{
			int last = Sdl.SDL_GetTicks();
			while (!quit)
			{
				Sdl.SDL_Event e;
				while (!quit && Sdl.SDL_PollEvent(out e) != 0)
				{
					Raise(e);
				}
				if (quit)
				{
					break;
				}

				int now = Sdl.SDL_GetTicks();
				Tick?.Invoke(null, new TickEventArgs(now, now - last));
				last = now;

				int wait = FramePeriod - (Sdl.SDL_GetTicks() - now);
				if (wait > 0)
				{
					Sdl.SDL_Delay(wait);
				}
			}
			quit = false;
		}

		public static void QuitApplication()
		{
			quit = true;
		}

		static void Raise(Sdl.SDL_Event e)
		{
			switch (e.type)
			{
				case Sdl.SDL_QUIT:
					quit = true;
					break;
				case Sdl.SDL_KEYDOWN:
					KeyboardDown?.Invoke(null, new KeyboardEventArgs((Key)e.key.keysym.sym));
					break;
				case Sdl.SDL_KEYUP:
					KeyboardUp?.Invoke(null, new KeyboardEventArgs((Key)e.key.keysym.sym));
					break;
				case Sdl.SDL_MOUSEMOTION:
					MouseMotion?.Invoke(null, new MouseMotionEventArgs(e.motion.x, e.motion.y));
					break;
				case Sdl.SDL_MOUSEBUTTONDOWN:
					MouseButtonDown?.Invoke(null, new MouseButtonEventArgs((MouseButton)e.button.button, e.button.x, e.button.y));
					break;
				case Sdl.SDL_MOUSEBUTTONUP:
					MouseButtonUp?.Invoke(null, new MouseButtonEventArgs((MouseButton)e.button.button, e.button.x, e.button.y));
					break;
			}
		}
	}

	public class TickEventArgs : EventArgs
	{
		public TickEventArgs(int tick, int ticksElapsed)
		{
			Tick = tick;
			TicksElapsed = ticksElapsed;
		}

		/// <summary>
		/// SDL's milliseconds now.
		/// </summary>
		public int Tick { get; }

		/// <summary>
		/// Milliseconds since the last tick.
		/// </summary>
		public int TicksElapsed { get; }
	}

	public class KeyboardEventArgs : EventArgs
	{
		public KeyboardEventArgs(Key key)
		{
			Key = key;
		}

		public Key Key { get; }
	}

	public class MouseMotionEventArgs : EventArgs
	{
		public MouseMotionEventArgs(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; }
		public int Y { get; }
	}

	public class MouseButtonEventArgs : EventArgs
	{
		public MouseButtonEventArgs(MouseButton button, int x, int y)
		{
			Button = button;
			X = x;
			Y = y;
		}

		public MouseButton Button { get; }
		public int X { get; }
		public int Y { get; }
	}

	/// <summary>
	/// SDL's key numbers, for the keys that the game reads.
	/// </summary>
	public enum Key
	{
		Escape = Sdl.SDLK_ESCAPE,
		A = Sdl.SDLK_a,
		D = Sdl.SDLK_d,
		Q = Sdl.SDLK_q,
		S = Sdl.SDLK_s,
		W = Sdl.SDLK_w,
		X = Sdl.SDLK_x,
		UpArrow = Sdl.SDLK_UP,
		DownArrow = Sdl.SDLK_DOWN,
		RightArrow = Sdl.SDLK_RIGHT,
		LeftArrow = Sdl.SDLK_LEFT
	}

	/// <summary>
	/// SDL's mouse button numbers.
	/// </summary>
	public enum MouseButton
	{
		PrimaryButton = Sdl.SDL_BUTTON_LEFT,
		SecondaryButton = Sdl.SDL_BUTTON_RIGHT
	}
}
