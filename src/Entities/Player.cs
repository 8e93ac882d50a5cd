/*
 * The player entity: a looping animation of 56 by 56 frames that starts with 100 health. It does
 * nothing on its own tick. PlayState moves it by writing Location, and the setter clamps each new
 * position to fixed bounds. Raising the score to any multiple of 5 spawns a new Tank at a random
 * grid point.
 */
using System;
using System.Drawing;

using SdlDotNet;
using SdlDotNet.Sprites;

namespace Abduction.Entities {

	public class Player : IEntity
	{
		private AnimatedSprite sprite = new AnimatedSprite();
		private int health;
		private int score;

		public Player() {
			// Animated sprite setup...
			Surface animation = new Surface("../media/graphics/sprites/player.png");
                        SurfaceCollection frames = new SurfaceCollection(animation, new Size(56, 56), 0);

                        this.sprite.Animations.Add("Rotate", new Animation(frames, 60));

                        this.sprite.TransparentColor = Color.Magenta;
                        this.sprite.CurrentAnimation = "Rotate";
			this.sprite.Animate = true;

			this.health = 100;
			
			EntityManager.GetReference().AddEntity(this);
		}
		~Player() {
			Logger.GetReference().Write(Logger.Level.DEBUG, "Destroyed Player {0}", this.GetHashCode());
		}
		/*****************************
		 * Implement IEntity methods *
		 *****************************/
		public void OnTick(Object sender, TickEventArgs e) {}

		public void Draw(Surface surface) {
			this.sprite.Render(surface);
		}
		public Point Location {
			get {
				return this.sprite.Center;
			}
			set {
				Point temp = value;

				// First pass, min-max boundaries...
				if (temp.X < 28) temp.X = 28;
				// 28 is half the frame size, so the sprite's edge never passes the left or top
				// edge; e.g. (800, 10) becomes (756, 28).
				if (temp.X > 756) temp.X = 756;
				if (temp.Y < 28) temp.Y = 28;
				if (temp.Y > 531) temp.Y = 531;
				
				this.sprite.Center = temp;
			}
		}
		public string TypeName {
			get { return "Player"; }
		}
		public int Z {
			get { return UInt16.MaxValue; }
		}
		public Sprite GetSprite() {
			return this.sprite;
		}

		/*************************
		 * custom Player stuff...
		 *************************/
		public int Score {
			get {
				return this.score;
			}
			set {
				this.score = value;
				// Add a tank every time the score reaches a multiple of 5
				if (this.score % 5 == 0) {
					// Also runs when the score is set to 0, since 0 % 5 == 0.
					Random rnd = new Random();
					IEntity new_entity = new Tank();
					// Next's upper bound is exclusive, so x is 28n + 14 for n in 1..27 (42 to
					// 770), and y is 14m + 7 for m in 13..41 (189 to 581).
					new_entity.Location = new Point((28 * rnd.Next(1,28) + 14), (14 * rnd.Next(13,42) + 7));
				}
			}
		}
		public int Health {
			get {
				return this.health;
			}
			set {
				this.health = value;
			}
		}
	} // End class Player

} // End Abduction.Entities namespace
