using System;

namespace Abduction.GameStates {

	/********************************************************************
	 * All classes derived from IGameState must implement these methods *
	 ********************************************************************/
	public interface IGameState
	{
		/***********
		 * Methods *
		 ***********/
		void Start();
		/// <summary>
		/// Lifecycle and input hooks; Game forwards events to whichever state is current.
		/// </summary>
		void Pause();
		void Continue();
		/// <summary>
		/// Stop is called when the state is left; PlayState clears every entity here.
		/// </summary>
		void Stop();
		void OnTick(Object sender, SdlDotNet.TickEventArgs e);
		void OnKeyboardDown(Object sender, SdlDotNet.KeyboardEventArgs e);
		void OnKeyboardUp(Object sender, SdlDotNet.KeyboardEventArgs e);
		void OnMouseButtonDown(Object sender, SdlDotNet.MouseButtonEventArgs e);
		void OnMouseButtonUp(Object sender, SdlDotNet.MouseButtonEventArgs e);
		void OnMouseMotion(Object sender, SdlDotNet.MouseMotionEventArgs e);

	} // End Interface IGameState

} // End namespace Abduction
