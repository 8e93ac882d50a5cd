/*
 * The title screen: it shows a solid yellow full-screen surface until Escape or Q is pressed, then
 * hands over to PlayState. The key handler only sets a flag, and the next tick draws the frame and
 * then makes the switch, so the state change always happens from OnTick. initialTick keeps the
 * first tick seen and is reset by Continue.
 */
using System.Drawing;
using SdlDotNet;

namespace Abduction.GameStates
{
	public class IntroState : IGameState
	{
        Surface screen;
        Surface surface;
        		
		int initialTick;
		
		/// <summary>
		/// Set by the key handler and read at the end of OnTick.
		/// </summary>
		bool introComplete;
		
		public IntroState ()
		{
			screen = Video.Screen;
			surface = new Surface(screen.Width, screen.Height);
			initialTick = 0;

            // Filled once here, so each tick only copies this surface to the screen.
            surface.Fill(Color.Yellow);
		}
		
		////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		// Interface
		////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		
		public void Start ()
		{
			Logger.GetReference().Write(Logger.Level.INFO, "IntroState.Start");
		}
		
		public void Pause ()
		{
			Logger.GetReference().Write(Logger.Level.INFO, "IntroState.Pause");
		}
		
		public void Continue ()
		{
			this.initialTick = 0;
			Logger.GetReference().Write(Logger.Level.INFO, "IntroState.Continue");
		}
		
		public void Stop ()
		{
			Logger.GetReference().Write(Logger.Level.INFO, "IntroState.Stop");
		}
		
		////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		// Events
		////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		
		public void OnTick (object sender, TickEventArgs e)
		{
			// Zero means no tick has been seen since construction or the last Continue.
			if(this.initialTick == 0)
			{
				initialTick = e.Tick;
			}
			
			screen.Fill(Color.Black);
			screen.Blit(surface);

			// Shows the frame drawn above.
			screen.Flip();
			Logger.GetReference().Write(Logger.Level.INFO, "Ticks Since Last: " + e.TicksElapsed);
			
			if(introComplete)
			{
				// ChangeState stops this state and starts PlayState, so this instance gets no
				// further ticks even though the flag stays set.
				Game.GetReference().ChangeState(new PlayState());
			}
		}
		
		public void OnKeyboardDown (object sender, KeyboardEventArgs e)
		{
			if(e.Key == Key.Escape || e.Key == Key.Q)
			{
				introComplete = true;
			}
		}
		
		public void OnKeyboardUp (object sender, KeyboardEventArgs e)
		{
		}
		
		public void OnMouseButtonDown (object sender, MouseButtonEventArgs e)
		{
		}
		
		public void OnMouseButtonUp (object sender, MouseButtonEventArgs e)
		{
		}
		
		public void OnMouseMotion (object sender, MouseMotionEventArgs e)
		{
		}
	}
}
