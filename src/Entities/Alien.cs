/*
 * An alien that wanders in diagonal steps of 14 by 7 pixels, picking a random direction or a pause
 * at the start of each step and animating a four-direction sprite sheet. The constructor loads the
 * frames and queues the alien with the EntityManager, which then calls OnTick every tick. OnTick
 * turns elapsed time into a move, trims it so a step ends exactly on target, and drops any move
 * that would leave the play area. sprite.Animate doubles as the "step in progress" flag: while it
 * is false, the next tick chooses a new direction. Setting AllowMovement to false makes OnTick
 * return at once, so the alien neither moves nor makes sound.
 */
using SdlDotNet;
using SdlDotNet.Sprites;
using System.Drawing;

namespace Abduction.Entities
{
	public class Alien : IEntity
	{
		/// <summary>
		/// Holds all four named animations; its Center is what the Location property reads and
		/// writes.
		/// </summary>
		AnimatedSprite sprite = new AnimatedSprite();

		// Behavior variables
		private int direction;
		private int xtravel;  // pixels travelled in x direction in current direction
		private int ytravel;  // pixels travelled in y direction in current direction

		/// <summary>
		/// Checked first in OnTick, so false suppresses movement, direction changes, step logging
		/// and the random sound.
		/// </summary>
		bool allowMotion = true;

		/// <summary>
		/// One generator for every alien: generators made in the same clock tick share a seed.
		/// </summary>
		private static System.Random random = new System.Random();

        ////////////////////////////////////////////////////////////////////////
        // Constructor
        ////////////////////////////////////////////////////////////////////////

		public Alien ()
		{
            // Relative path, resolved against the process working directory.
            Surface alienSurface = new Surface("../media/graphics/sprites/alien.png");

            // Each collection cuts 14 by 28 frames from the sheet, and the last argument picks set
            // 0 to 3, one per named animation below.
            SurfaceCollection upleftAnimation = new SurfaceCollection(alienSurface, new Size(14, 28), 0);
            SurfaceCollection uprightAnimation = new SurfaceCollection(alienSurface, new Size(14, 28), 1);
            SurfaceCollection downrightAnimation = new SurfaceCollection(alienSurface, new Size(14, 28), 2);
            SurfaceCollection downleftAnimation = new SurfaceCollection(alienSurface, new Size (14, 28), 3);

            // 35 is passed as the delay of each animation.
            sprite.Animations.Add("UpLeft", new Animation(upleftAnimation, 35));
            sprite.Animations.Add("UpRight", new Animation(uprightAnimation, 35));
            sprite.Animations.Add("DownRight", new Animation(downrightAnimation, 35));
            sprite.Animations.Add("DownLeft", new Animation(downleftAnimation, 35));

            // Magenta pixels in the sheet are not drawn.
            sprite.TransparentColor = Color.Magenta;
            sprite.CurrentAnimation = "UpLeft";
            // False here means "no step in progress", so the first OnTick picks a direction.
            sprite.Animate = false;

			// Only queues the alien; the manager starts ticking and drawing it after its next
			// insert pass.
			EntityManager.GetReference().AddEntity(this);
		}

		/// <summary>
		/// Runs only when the garbage collector reclaims the alien, so the log line shows when that
		/// happened, not when the alien left play.
		/// </summary>
		~Alien()
		{
		    Logger.GetReference().Write(Logger.Level.INFO, "Destroyed Alien {0}", 
		                                this.GetHashCode());
		}

        ////////////////////////////////////////////////////////////////////////
        // Events
        ////////////////////////////////////////////////////////////////////////

		public void OnTick (object sender, TickEventArgs e)
		{
			if(!allowMotion)
			{
                return;
			}

			Point newLocation = new Point();

            // Integer division drops remainders each tick: 35 elapsed ticks give 3, then yMove 1
            // and xMove 2, while anything under 30 elapsed ticks gives no movement at all.
            int ticksSince = e.TicksElapsed / 10;
            int yMove = ticksSince / 3;
            // Doubling yMove keeps a 2:1 slope, and since both counters only ever grow by these
            // amounts, xtravel always stays exactly twice ytravel.
            int xMove = yMove * 2;

            // The counters take the full move before trimming, so they may pass 14 and 7; the trim
            // below shortens only this tick's move.
            xtravel += xMove;
            ytravel += yMove;

            // if we've gone far enough in the X direction, 
            // dial back the X movement so we don't overshoot.
            if (xtravel > 14)
            {
                // Example: xtravel 12 plus a move of 4 gives 16, so xMove becomes 4 minus 2, or 2,
                // and the alien lands on exactly 14 pixels.
                xMove -= (xtravel - 14);
            }

            // similarly if we've gone far enough in the y direction.
            // NOTE: for two moves done, xMove = 2 * yMove .: when yMove = 7, xMove = 14.
            if (ytravel > 7)
            {
                // Example: ytravel 6 plus a move of 2 gives 8, so yMove becomes 1 and the step
                // ends on exactly 7 pixels.
                yMove -= (ytravel - 7);
            }

			if(!sprite.Animate)
			{
				sprite.Animate = true;
				// Next(5) yields 0 to 4: 0 pauses, 1 to 4 pick one of the diagonals.
				direction = random.Next(5);
			}

            switch (direction)
            {
                // The pause keeps the current spot and clears Animate again, so the very next tick
                // draws a new direction.
                case 0:
                    newLocation = Location;
					sprite.Animate = false;
                    break;
                case 1:
                    sprite.CurrentAnimation = "UpLeft";

                    // Screen y grows downward, so "up" subtracts yMove.
                    newLocation.X = Location.X - xMove;
                    newLocation.Y = Location.Y - yMove;
                    break;
                case 2:
                    sprite.CurrentAnimation = "UpRight";

                    newLocation.X = Location.X + xMove;
                    newLocation.Y = Location.Y - yMove;
                    break;
                case 3:
                    sprite.CurrentAnimation = "DownRight";

                    newLocation.X = Location.X + xMove;
                    newLocation.Y = Location.Y + yMove;
                    break;
                case 4:
                    sprite.CurrentAnimation = "DownLeft";

                    newLocation.X = Location.X - xMove;
                    newLocation.Y = Location.Y + yMove;
                    break;
            }

            // The bounds apply to the sprite centre; a move that would leave the area is dropped
            // whole, yet the travel counters already counted it, so the step can finish without
            // the alien moving.
            if (newLocation.X >= 14 && newLocation.X <= 784 && newLocation.Y >= 91 && newLocation.Y <= 587)
            {
				Location = newLocation;
            }

			// Both targets are reached on the same tick because xtravel is always twice ytravel;
			// resetting them and clearing Animate starts a fresh step next tick.
			if(xtravel >= 14 && ytravel >= 7)
			{
				Logger.GetReference().Write(Logger.Level.INFO, "Moved entity {0} ({1}) -- x: {2}, y: {3}", this.GetHashCode(), this.TypeName, xtravel, ytravel);
				Logger.GetReference().Write(Logger.Level.INFO, "Entity {0} at: {1}", this.GetHashCode(), this.Location);
				xtravel = ytravel = 0;
				sprite.Animate = false;
			}

			// Next(100) above 86 means 87 to 99, so about 13 of every 100 moving ticks load and
			// play the sound.
			if (random.Next(100) > 86)
			{
				Sound alienSound = new Sound("../media/sound/alien1.wav");
				alienSound.Play();
			}

        }

        ////////////////////////////////////////////////////////////////////////
        // Interface
        ////////////////////////////////////////////////////////////////////////

        public void Draw(Surface surface)
        {
            sprite.Render(surface);
        }

        /// <summary>
        /// The location is the sprite centre, not its top-left corner.
        /// </summary>
        public Point Location
        {
            get
            {
                return this.sprite.Center;
            }

            set
            {
                this.sprite.Center = value;
            }
        }

        public string TypeName
        {
            get
            {
                return "Alien";
            }
        }

        /// <summary>
        /// EntityManager keeps entities in ascending Z and draws them in that order, so 7 draws the
        /// alien beneath buildings (31) and beams (255).
        /// </summary>
        public int Z
        {
            get
            {
                return 7;
            }
        }

        /// <summary>
        /// Returns the live sprite, so beams test collisions against the alien's real position and
        /// size.
        /// </summary>
        public SdlDotNet.Sprites.Sprite GetSprite()
        {
            return this.sprite;
        }

		/// <summary>
		/// Lets other code freeze the alien in place without removing it.
		/// </summary>
		public bool AllowMovement
		{
			get
			{
				return this.allowMotion;
			}
			set
			{
				this.allowMotion = value;
			}
		}
    }
}
