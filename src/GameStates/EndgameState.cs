/*
 * The end screen: it shows a solid green full-screen surface, plays a chime when started, and
 * quits the application on Escape or Q. Each tick clears the screen, draws the prepared surface
 * and flips it to display. initialTick keeps the first tick seen and is reset by Continue.
 */
using System.Drawing;
using SdlDotNet;

namespace Abduction.GameStates
{
	class EndgameState : IGameState
	{
        Surface screen;
        Surface surface;
                
		int initialTick;
		
		public EndgameState ()
		{
			screen = Video.Screen;
			// Off-screen surface sized to the screen and filled once, so each tick only needs to
			// copy it.
			surface = new Surface(screen.Width, screen.Height);
			initialTick = 0;

            surface.Fill(Color.Green);
		}
		
		////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		// Interface
		////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		
		public void Start ()
		{
			Logger.GetReference().Write(Logger.Level.INFO, "EndgameState.Start");

            // A new Sound is loaded each time the state starts.
            Sound endSong = new Sound("../media/sound/chimes.wav");
            endSong.Play();
        }
		
		public void Pause ()
		{
			Logger.GetReference().Write(Logger.Level.INFO, "EndgameState.Pause");
		}
		
		public void Continue ()
		{
			this.initialTick = 0;
			Logger.GetReference().Write(Logger.Level.INFO, "EndgameState.Continue");
		}
		
		public void Stop ()
		{
			Logger.GetReference().Write(Logger.Level.INFO, "EndgameState.Stop");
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
			
			// Clear, draw, then Flip so the finished frame is what gets shown.
			screen.Fill(Color.Black);
			screen.Blit(surface);

			screen.Flip();
			// INFO is the default maximum level, so this writes one log line every tick.
			Logger.GetReference().Write(Logger.Level.INFO, "Ticks Since Last: " + e.TicksElapsed);
		}
		
		public void OnKeyboardDown (object sender, KeyboardEventArgs e)
		{
			if(e.Key == Key.Escape || e.Key == Key.Q)
			{
				// Ends Events.Run, which returns control to Game.Run to stop the states.
				Events.QuitApplication();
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
