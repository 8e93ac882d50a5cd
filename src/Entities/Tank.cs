using System;
using System.Drawing;

using SdlDotNet;
using SdlDotNet.Sprites;

namespace Abduction.Entities {

        /// <summary>
        /// Enemy that wanders diagonally one tile step at a time and fires beams in bursts.
        /// </summary>
        public class Tank : IEntity {
                private int direction, xtravel, ytravel;
		private int firing;
		private AnimatedSprite sprite = new AnimatedSprite();
		bool allowMotion = true;
		bool fireOn = true;
		// One generator for every tank: generators made in the same clock tick share a seed.
		private static Random random = new Random();

                public Tank() {
                        // Animated sprite setup...
                      	Surface animation = new Surface("../media/graphics/sprites/goat.png");
                        // Row 0 of the sheet faces left and row 1 faces right.
                        SurfaceCollection left = new SurfaceCollection(animation, new Size(28, 56), 0);
                        SurfaceCollection right = new SurfaceCollection(animation, new Size(28, 56), 1);

                        this.sprite.Animations.Add("UpLeft", new Animation(left, 35));
                        this.sprite.Animations.Add("UpRight", new Animation(right, 35));

                        this.sprite.TransparentColor = Color.Magenta;
                        this.sprite.CurrentAnimation = "UpLeft";
			this.sprite.Animate = false;

                        EntityManager.GetReference().AddEntity(this);
                }
                ~Tank() {
                        Logger.GetReference().Write(Logger.Level.DEBUG, "Destroyed Tank {0}", this.GetHashCode());
                }
                /*****************************
                 * Implement IEntity methods *
                 *****************************/
                public void OnTick(Object sender, TickEventArgs e) {
                        // If not allowed to move, just return here...
			if (allowMotion == false) return;

			Point target = new Point();

			// Calculate incremental movement based on tick count
			// 1 px / 10 ms = 100 px / second == Move at 100px/second
			int inc = e.TicksElapsed / 10;
			// The 2:1 x:y step matches the isometric tile shape of 28 by 14; a half step is 14 by
			// 7.
			int incY = inc / 3;
			int incX = 2 * incY;
			xtravel += incX;
			ytravel += incY;

			// Overshoot control
			if (xtravel > 14) {
				// The last increment is trimmed so one move totals exactly 14 px by 7 px.
				incX -= (xtravel - 14);
			}
			if (ytravel > 7) {
				incY -= (ytravel - 7);
			}

			// If Animation is stopped, Set a random direction to move in for this iteration...
			if (this.sprite.Animate == false) {
				this.sprite.Animate = true;
				// A stopped animation marks the end of a step; random.Next(5) gives 0..4, and 0
				// means stand still.
				this.direction = random.Next(5);
			}

			// Move in the appropriate direction, and set the sprite facing...
			switch(this.direction) {
				case 0:		// standing still
					target = Location;
					this.sprite.Animate = false;
					break;
				case 1:		// Up Left
					this.sprite.CurrentAnimation = "UpLeft";
					target.X = this.Location.X - incX;
					target.Y = this.Location.Y - incY;
					break;
				case 2:		// Up Right
					this.sprite.CurrentAnimation = "UpRight";
					target.X = this.Location.X + incX;
					target.Y = this.Location.Y - incY;
					break;
				case 3:		// Down Right
					this.sprite.CurrentAnimation = "UpRight";
					target.X = this.Location.X + incX;
					target.Y = this.Location.Y + incY;
					break;
				case 4:		// Down Left
					this.sprite.CurrentAnimation = "UpLeft";
					target.X = this.Location.X - incX;
					target.Y = this.Location.Y + incY;
					break;
			}

			// Check if in the dirt area, and then set the Location to the target
			if (target.X >= 14 && target.X <= 784 && target.Y >= 91 && target.Y <= 587)
				Location = target;

			// If the Animation is finished, reset all variables for next state
			if (xtravel >= 14 && ytravel >= 7) {
				Logger.GetReference().Write(Logger.Level.DEBUG, "Moved entity {0} ({1}) -- x: {2}, y: {3}", this.GetHashCode(), this.TypeName, xtravel, ytravel);
				Logger.GetReference().Write(Logger.Level.DEBUG, "Entity {0} at: {1}", this.GetHashCode(), this.Location);
				this.xtravel = this.ytravel = 0;
				this.sprite.Animate = false;
			}

			// If Tank can fire, do so...
			if (this.fireOn == true) {
				// Shots add 250 each until the count reaches 750, so a burst is 3 beams; then the
				// gun cools down.
				if (firing < 750) {
					// Fire something...
					AlienBeam beam = new AlienBeam();
					beam.Location = Location;
					// AlienBeam Angle needs to consider the direction the tank is facing when firing...
					if (direction == 0)
						direction = random.Next(1, 5); // Make sure we are going in some direction
					switch(this.direction) {
						case 1:
							beam.Angle = 150 * Math.PI/180;
							break;
						case 2:
							beam.Angle = 30 * Math.PI/180;
							break;
						case 3:
							beam.Angle = -30 * Math.PI/180;
							break;
						case 4:
							beam.Angle = 210 * Math.PI/180;
							break;
					}
					firing += 250;
				}
				else
					this.fireOn = false;
			}
			else { // Reload gun...
				// The reload drains the accumulated 750 at one per elapsed tick.
				this.firing -= e.TicksElapsed;
				if (this.firing < 0) { 
					this.fireOn = true;
					this.firing = 0;
				}
			}

			// Play an AlienSfx sometimes...
			if (random.Next(100) > 86) {
				Sound sfx = new Sound("../media/sound/alien2.wav");
				sfx.Play();
			}
                }
                public void Draw(Surface surface) {
                        this.sprite.Render(surface);
                }
                public Point Location {
                        get {
                                return this.sprite.Center;
                        }
                        set {
                                this.sprite.Center = value;
                        }
                }
                public string TypeName {
                        get { return "Tank"; }
                }
                public int Z {
                        get { return 15; } 
                }
                public Sprite GetSprite() {
                        return this.sprite;
                }
	} // End class Tank

} // End namespace Abduction.Entities
