using System;
using System.Drawing;

using SdlDotNet;
using SdlDotNet.Sprites;

using Abduction.Entities;

namespace Abduction.GameStates {

	/// <summary>
	/// Main gameplay state: builds the map and entities, applies input each tick, and renders.
	/// </summary>
	public class PlayState : IGameState
	{
		/***********
		 * members *
		 ***********/
		private Surface screen, surface;
		private Map currentMap;
		private Player playerEntity;
		private InfoBox infoEntity;
		private int initialTick;

		private bool moveLeft, moveRight, moveUp, moveDown;
		private Point targetPoint;	// Target offset used for firing
		private bool laserFiring;

		// How long until can be fired again
		private int laserOff, beamOff;

		/***************
		 * constructor *
		 ***************/
		public PlayState() : base() {
			// Get a random number
			Random r = new Random();

			// Create Surfaces...
			screen = Video.Screen;
			surface = new Surface(screen.Width, screen.Height);

			// Create the Map
			this.currentMap = new Map("");

			// Create the Player Entity
			this.playerEntity = new Player();
			// Starting position near the middle of the screen.
			this.playerEntity.Location = new Point(406, 301);

			// Create the InfoBox Entity
			infoEntity = new InfoBox();

			// Create initial Aliens, and Tanks.
			IEntity entity;
			for (int i = 0; i < 10; i++) {
				entity = new Alien();
				// Spawn positions lie on the isometric tile grid, inside the dirt rows.
				entity.Location = new Point((28 * r.Next(1,28) + 14), (14 * r.Next(13,42) + 7));
			}
			for (int i = 0; i < 2; i++) {
				entity = new Tank();
				entity.Location = new Point((28 * r.Next(1,28) + 14), (14 * r.Next(13,42) + 7));
			}

			// Set other stuff...
			initialTick = 0;
		}

		/*************
		 * properies
		 *************/
		public Player PlayerEntity {
			get {
				return this.playerEntity;
			}
			set {
				this.playerEntity = value;
			}
		}

		/**************************
		 * Implemented IGameState *
		 **************************/
		public void Start() {
			Logger.GetReference().Write(Logger.Level.INFO, "PlayState.Start");
		}
		public void Pause() {
			Logger.GetReference().Write(Logger.Level.INFO, "PlayState.Pause");
		}
		public void Continue() {
			Logger.GetReference().Write(Logger.Level.INFO, "PlayState.Continue");
		}
		public void Stop() {
			Logger.GetReference().Write(Logger.Level.INFO, "PlayState.Stop");
			// We are exiting, so clear all Entities
			EntityManager.GetReference().ClearEntities();
		}
		public void OnTick(Object sender, TickEventArgs e) {
			// Set initial tick...
			if (initialTick == 0) initialTick = e.Tick;

			// Blit the entire map
			currentMap.BlitRegion(this.surface, new Point(0, 0), this.surface.Size);

			// Calculate the player location
			Point cpoint = this.playerEntity.Location;	// Use as temporary holder for new point...
			// Speed is one pixel per 8 ms; ticks shorter than 8 ms move nothing.
			int step = e.TicksElapsed / 8;	// How much to move this tick, based on speed.
			if (moveLeft == true)  { cpoint.X -= step; }
			if (moveRight == true) { cpoint.X += step; }
			if (moveUp == true)    { cpoint.Y -= step; }
			if (moveDown == true)  { cpoint.Y += step; }
			playerEntity.Location = cpoint;

			// Check if laser is firing, and fire it if so...
			if (this.laserFiring == true) {
				// The laser fires repeatedly while the button is held, at most once every 100 ms.
				if (this.laserOff <= 0) {
					LaserBeam lb = new LaserBeam();
					lb.Location = playerEntity.Location;
					// Angle is Point (x,y) from playerEntity.LocationX to mouse click
					lb.Angle = Math.Atan2(targetPoint.Y, targetPoint.X);
					laserOff = 100;
				}
			}
			// The cooldowns count down by elapsed time and can go below zero, which still allows
			// firing.
			if (laserOff > 0) { 
				laserOff -= e.TicksElapsed;
			}
			if (beamOff > 0) { 
				beamOff -= e.TicksElapsed;
			}

			// Draw Entities
			EntityManager.GetReference().Draw(surface);

			// Draw to the screen
			screen.Fill(Color.Black);
			// Entities are drawn to the offscreen surface first, and it is then copied to the
			// screen in a single step.
			screen.Blit(surface);
			screen.Flip();

			// Simple logging
			Logger.GetReference().Write(Logger.Level.INFO, "Ticks Since Last: " + e.TicksElapsed);
		}

		/*******************
		 * Keyboard Events *
		 *******************/
		public void OnKeyboardDown(Object sender, KeyboardEventArgs e) {
			// Handle player motion...
			// If ESC || q, exit app
			if ( (e.Key == Key.Escape) || (e.Key == Key.Q) ) {
				Events.QuitApplication();
			}
			if ( (e.Key == Key.W) || (e.Key == Key.UpArrow) ) {
				moveUp = true;
			}
			if ( (e.Key == Key.A) || (e.Key == Key.LeftArrow) ) {
				moveLeft = true;
			}
			if ( (e.Key == Key.S) || (e.Key == Key.DownArrow) ) {
				moveDown = true;
			}
			if ( (e.Key == Key.D) || (e.Key == Key.RightArrow) ) {
				moveRight = true;
			}

			if (e.Key == Key.X) {
				// Pressing X sets the player's health to 1.
				this.playerEntity.Health = 1;
			}
		}
		public void OnKeyboardUp(Object sender, KeyboardEventArgs e) {
			// Handle player motion...
			if ( (e.Key == Key.W) || (e.Key == Key.UpArrow) ) {
				moveUp = false;
			}
			if ( (e.Key == Key.A) || (e.Key == Key.LeftArrow) ) {
				moveLeft = false;
			}
			if ( (e.Key == Key.S) || (e.Key == Key.DownArrow) ) {
				moveDown = false;
			}
			if ( (e.Key == Key.D) || (e.Key == Key.RightArrow) ) {
				moveRight = false;
			}
		}

		/*********************
		 * Mouse Motion/Click
		 *********************/
		public void OnMouseButtonDown(Object sender, MouseButtonEventArgs e) {
			// Set the targeting point...
			targetPoint = new Point(e.X - this.playerEntity.Location.X, e.Y - this.playerEntity.Location.Y);

			// If Left Mouse Button, fire laser...
			if (e.Button == MouseButton.PrimaryButton) {
				laserFiring = true;
			}
			// If Right Mouse Button, fire tractor beam...
			if (e.Button == MouseButton.SecondaryButton && this.beamOff <= 0) {
				// A tractor beam is fired only on the press, with a 150 ms cooldown; holding the
				// button does not repeat it.
				TractorBeam beam = new TractorBeam();
				beam.Location = playerEntity.Location;
				// Angle is Point (x,y) from playerEntity.LocationX to mouse click
				beam.Angle = Math.Atan2(targetPoint.Y, targetPoint.X);
				beamOff = 150;
			}
		}
		public void OnMouseButtonUp(Object sender, MouseButtonEventArgs e) {
			// Stop firing the laser if it was, and the appropriate mouse button released...
			if (e.Button == MouseButton.PrimaryButton) {
				laserFiring = false;
			}
		}
		public void OnMouseMotion(Object sender, MouseMotionEventArgs e) {
			// Set the targeting point...
			targetPoint = new Point(e.X - this.playerEntity.Location.X, e.Y - this.playerEntity.Location.Y);
		}

	} // End class PlayState

} // End namespace Abduction
