/*
 * A singleton that sets up logging, audio and an 800 by 600 window, and forwards every SDL tick,
 * keyboard and mouse event to the game state on top of its stack. A null at the bottom of the
 * stack is a sentinel: PopState and ChangeState check for it so they never call into null, and Run
 * pops states until it reaches it. Run pushes IntroState before entering the event loop, so a real
 * state is on top whenever events are dispatched. After the loop ends, it stops every remaining
 * state and asks the entity manager to clear.
 */
using System.Collections.Generic;
using SdlDotNet;
using SdlDotNet.Sprites;

namespace Abduction
{
	public class Game
	{
		private static Game self;
		/// <summary>
		/// The bottom entry is always the null sentinel.
		/// </summary>
		private Stack<GameStates.IGameState> states;
		
		private Game ()
		{
			// log guts by default
            Logger.GetReference().MaxLevel = Logger.Level.INFO;
            
			// 5 is only the starting capacity; the stack grows as needed.
			states = new Stack<GameStates.IGameState>(5);
			states.Push(null);

			// 64 channels to minimize flubbing the beginning of a sound
			Mixer.ChannelsAllocated = 64;

			// Apply Game Bindings
			Video.WindowIcon();
			Video.WindowCaption = "Alien Abduction!";
			
			Video.SetVideoModeWindow(800, 600, 32, false, true);
			
			Events.KeyboardDown += new KeyboardEventHandler(OnKeyboardDown);
			Events.KeyboardUp += new KeyboardEventHandler(OnKeyboardUp);
			Events.MouseMotion += new MouseMotionEventHandler(OnMouseMotion);
			Events.MouseButtonDown += new MouseButtonEventHandler(OnMouseButtonDown);
			Events.MouseButtonUp += new MouseButtonEventHandler(OnMouseButtonUp);
			
			Events.Tick += new TickEventHandler(OnTick);
		}
		
		public static Game GetReference()
		{
			if(self == null)
			{
				self = new Game();
			}
			
			return self;
		}
		
		public void Run()
		{			
			GameStates.IGameState currentState = null;
			
			// Run starts with the intro, which leads on to PlayState.
			ChangeState(new GameStates.IntroState());
			
			// Blocks, dispatching events, until the application quits.
			Events.Run();
			
			// Stops the remaining states from top to bottom and stops at the sentinel.
			while((currentState = states.Pop()) != null)
			{
				currentState.Stop();
			}
			
			// Only sets a flag, which the entity manager acts on during its next tick.
			EntityManager.GetReference().ClearEntities();
			Logger.GetReference().Write(Logger.Level.NOTICE, "Shutting down.");
		}
		
		public GameStates.IGameState GetCurrentState()
		{
			// Returns null when only the sentinel is left.
			return states.Peek();
		}
		
		public void PushState(GameStates.IGameState state)
		{
			// Needs a real state on top: with only the sentinel, current is null and Pause throws.
			GameStates.IGameState current = states.Peek();
			current.Pause();
			
			states.Push(state);
			state.Start();
		}
		
		public void PopState()
		{
			// Only the sentinel is left, so there is nothing to pop.
			if(states.Peek() == null)
			{
				return;
			}
			
			GameStates.IGameState current = states.Pop();
			current.Stop();
			
			// if the top of our stack is null, then .. exit
			// (don't attempt to attempt to continue null!)
			if(states.Peek() == null)
			{
				return;
			}
			
			current = states.Peek();
			current.Continue();
		}
		
		public void ChangeState(GameStates.IGameState state)
		{
			// ChangeState replaces the top state; over the sentinel it just pushes. When called
			// from a state's own OnTick, that state is stopped while its handler is still running.
			if(states.Peek() != null)
			{
				// NOTE: can't change states from null, so skip the stop for it
				GameStates.IGameState current = states.Pop();
                current.Stop();
            }
						
			states.Push(state);
			state.Start();
		}

		////////////////////////////////////////////////////////////////////////
		// Events - delegated to state machine
		////////////////////////////////////////////////////////////////////////
		
		public void OnTick (object sender, TickEventArgs e)
		{
			// Every handler peeks at the top state, which Run makes non-null before events start.
			states.Peek().OnTick(sender, e);
		}
		
		public void OnKeyboardDown (object sender, KeyboardEventArgs e)
		{
			states.Peek().OnKeyboardDown(sender, e);
		}
		
		public void OnKeyboardUp (object sender, KeyboardEventArgs e)
		{
			states.Peek().OnKeyboardUp(sender, e);
		}
		
		public void OnMouseMotion (object sender, MouseMotionEventArgs e)
		{
			states.Peek().OnMouseMotion(sender, e);
		}
		
		public void OnMouseButtonDown (object sender, MouseButtonEventArgs e)
		{
			states.Peek().OnMouseButtonDown(sender, e);
		}
		
		public void OnMouseButtonUp (object sender, MouseButtonEventArgs e)
		{
			states.Peek().OnMouseButtonUp(sender, e);
		}
	}
}
