/*
 * A straight-flying projectile that moves along Angle for up to 400 units of travel and then
 * removes itself. It hurts an entity whose TypeName is "Player" by 5 and cancels out with any
 * "LaserBeam" it touches. Angle must be set before the first tick or draw, because its setter
 * builds the rotated image that both Draw and GetSprite use. Each tick moves the beam, checks its
 * range, then scans every managed entity for overlap. It runs inside the EntityManager's loop over
 * its entities, and removals and additions only queue work there, so the list being scanned does
 * not change during the scan.
 */
using System;
using SdlDotNet;
using System.Drawing;

namespace Abduction.Entities
{
    class AlienBeam : IEntity
    {
        /// <summary>
        /// Measured in the same units as ticksSince, not in exact pixels, since each axis step is
        /// truncated.
        /// </summary>
        private const double MAX_DISTANCE = 400;
        /// <summary>
        /// Unrotated image; rotsprite is built from it whenever Angle is set.
        /// </summary>
        Surface sprite;
        Surface rotsprite;

        /// <summary>
        /// Radians, as fed to Math.Cos and Math.Sin.
        /// </summary>
        double angle;
        /// <summary>
        /// Top-left corner used for drawing and for the collision sprite.
        /// </summary>
        Point location;
        double travelled;

        public AlienBeam()
        {
            sprite = new Surface("../media/graphics/sprites/rayblast.png");
            Logger.GetReference().Write(Logger.Level.INFO, "Created AlienBeam {0}", this.GetHashCode());
            EntityManager.GetReference().AddEntity(this);
        }

        ~AlienBeam()
        {
            Logger.GetReference().Write(Logger.Level.INFO, "Destroyed AlienBeam {0}", this.GetHashCode());
        }

        ////////////////////////////////////////////////////////////////////////
        // Events
        ////////////////////////////////////////////////////////////////////////

        public void OnTick(object sender, TickEventArgs e)
        {
            // Example: 40 elapsed ticks give 5, and at an angle of pi/4 each axis gets (int)3.53,
            // so 3; fractions are dropped every tick.
            int ticksSince = e.TicksElapsed / 8;
            location.X += (int)(Math.Cos(angle) * ticksSince);
            location.Y += (int)(Math.Sin(angle) * ticksSince);

            // Adds the full step even where truncation moved the beam less.
            travelled += ticksSince;

            // kill ourself if we've travelled too far.
            if (travelled >= MAX_DISTANCE)
            {
                // Queued removal; returning skips the collision scan for a beam that is going
                // away.
                EntityManager.GetReference().RemoveEntity(this);
                return;
            }

			// One hidden sprite is built per tick and reused for every overlap test below.
			SdlDotNet.Sprites.Sprite ourSprite = this.GetSprite();
            System.Collections.Generic.IEnumerator<IEntity> entities = EntityManager.GetReference().GetEnumerator();

			// loop through all existing entities.. see if we're colliding with anything.
			while (entities.MoveNext())
			{
				IEntity possibleCollider = entities.Current;
				// The beam's own sprite would always overlap itself.
				if (possibleCollider != this)
				{
					// Overlaps with any other type, such as aliens or buildings, are ignored.
					if (ourSprite.IntersectsWith(possibleCollider.GetSprite()))
					{
						// Player got hit, lose health/die.
						if (possibleCollider.TypeName == "Player")
						{
							EntityManager.GetReference().RemoveEntity(this);

							// The cast relies on TypeName "Player" belonging to the Player class.
							Player p = (Player)possibleCollider;
							// Example: 20 health survives three hits and reaches zero on the
							// fourth.
							p.Health -= 5;
                            
							Logger.GetReference().Write(Logger.Level.INFO, "Player health: {0}", p.Health);

							// At zero or below, the player is removed, an explosion is placed 28
							// pixels above it, and the game switches to the end screen.
							if (p.Health <= 0)
							{
                                EntityManager.GetReference().RemoveEntity(possibleCollider);
                                
                                Explosion explosion = new Explosion(possibleCollider.Z);
                                explosion.Location = new Point(possibleCollider.Location.X, possibleCollider.Location.Y - 28);

                                // ChangeState stops the current state and starts EndgameState at
                                // once, inside this tick.
                                Game.GetReference().ChangeState(new GameStates.EndgameState());
                            }
                            else
                            {
                                Explosion explosion = new Explosion(possibleCollider.Z);
                                // A hit that does not kill explodes at the beam's centre instead.
                                explosion.Location = ourSprite.Center;
                            }
                            // Stops after the first player hit so one beam never deals damage
                            // twice.
                            return;
						}
                        // If we hit another (LASER) beam, both beams die and nothing more is checked.
                        else if (possibleCollider.TypeName == "LaserBeam")
                        {
                            EntityManager.GetReference().RemoveEntity(this);
                            // The laser's own tick may find the same overlap and ask for both
                            // removals again; RemoveEntity logs and ignores entries already
                            // queued.
                            EntityManager.GetReference().RemoveEntity(possibleCollider);
                            return;
                        }
					}
				}
			}
        }

		/// <summary>
		/// Builds a fresh hidden sprite from the rotated image at the current location on each
		/// call, used only for overlap tests.
		/// </summary>
		public SdlDotNet.Sprites.Sprite GetSprite()
		{
			SdlDotNet.Sprites.Sprite retval;
			retval = new SdlDotNet.Sprites.Sprite(this.rotsprite, location);
			retval.Visible = false;

			return retval;
		}
        ////////////////////////////////////////////////////////////////////////
        // Interface
        ////////////////////////////////////////////////////////////////////////

        public void Draw(Surface surface)
        {
			surface.Blit(rotsprite, location);
        }

        public Point Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
            }
        }

        public string TypeName
        {
            get
            {
                return "AlienBeam";
            }
        }

        public int Z
        {
            get
            {
                // Highest Z used here, so beams draw over aliens and buildings.
                return 255;
            }
        }

        public double Angle
        {
            get
            {
                return angle;
            }
            set
            {
                angle = value;
                rotsprite = new Surface(sprite);
                // Radians to whole degrees, negated: an angle of pi/2 gives -90.
                rotsprite.Rotate((int)(-angle * (360 / (2 * Math.PI))));
                Logger.GetReference().Write(Logger.Level.DEBUG, "AlienBeam {0}: angle: {1}", this.GetHashCode(), angle);
            }
        }
    }
}
