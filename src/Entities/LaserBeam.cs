/*
 * A projectile that flies along Angle for up to 300 units, removing any "Tank" it touches with an
 * explosion and cancelling out with any "AlienBeam". The sound and image are loaded once and
 * shared by all instances, and the sound plays on the beam's first tick. Angle must be set before
 * the first tick or draw, because its setter builds the rotated image that Draw and GetSprite use.
 * Like the alien beam, it runs inside the EntityManager's tick loop, where removals only queue.
 */
using System;
using SdlDotNet;
using SdlDotNet.Sprites;
using System.Drawing;

namespace Abduction.Entities
{
	public class LaserBeam : IEntity
	{
		/// <summary>
		/// Shared by every laser beam and loaded by the first constructor.
		/// </summary>
		private static Surface sprite;
		private static Sound sfx;
		private Surface rotsprite;

		double angle;
		Point location;
		double travelled;

		/// <summary>
		/// Shorter range than the alien beam's 400, but it covers it faster.
		/// </summary>
		const double MAX_DISTANCE = 300.0;

		public LaserBeam()
		{
			if (sfx == null)
			{
				sfx = new Sound("../media/sound/laser.wav");
			}

			if (sprite == null)
			{
			    sprite = new Surface ("../media/graphics/sprites/laser.png");
			}

            Logger.GetReference().Write(Logger.Level.INFO, "Created LaserBeam {0}", this.GetHashCode());

			EntityManager.GetReference().AddEntity (this);
		}

		~LaserBeam()
		{
		    Logger.GetReference().Write(Logger.Level.INFO, "Destroyed LaserBeam {0}", 
		                                this.GetHashCode());
		}

        ////////////////////////////////////////////////////////////////////////
        // Events
        ////////////////////////////////////////////////////////////////////////

		public void OnTick (object sender, TickEventArgs e)
		{
			// travelled is still zero until the first move is added, so this marks the first tick.
			if (0.0 == travelled)
			{
				sfx.Play ();
			}

			// Divides by 4 where the alien beam divides by 8, so it moves twice as far per elapsed
			// tick; 20 elapsed ticks give 5.
			int ticksSince = e.TicksElapsed / 4;
			// Each axis moves by the whole pixels of the distance so far, so the beam keeps its angle.
			location.X += (int)(Math.Cos(angle) * (travelled + ticksSince)) - (int)(Math.Cos(angle) * travelled);
			// Example at 0.5 rad with travelled 10 and a step of 5: x moves (int)13.16 minus
			// (int)8.78, which is 13 minus 8, or 5, so fractions carry over between ticks instead
			// of being lost.
			location.Y += (int)(Math.Sin(angle) * (travelled + ticksSince)) - (int)(Math.Sin(angle) * travelled);

			travelled += ticksSince;

			// kill ourself if we've travelled too far.
			if (travelled >= MAX_DISTANCE)
			{
				// Queued removal; returning skips the collision scan.
				EntityManager.GetReference().RemoveEntity(this);
				return;
			}
			
			SdlDotNet.Sprites.Sprite ourSprite = this.GetSprite();

			// iterate through all existing entities.. see if we're colliding with anything.
			System.Collections.Generic.IEnumerator<IEntity> entities = EntityManager.GetReference().GetEnumerator();

			// There is no return after a hit, so the scan continues, and later overlaps ask to
			// remove this beam again; those requests are logged and ignored.
			while (entities.MoveNext())
			{
				IEntity possibleCollider = entities.Current;

				if (possibleCollider != this)
				{
					if (ourSprite.IntersectsWith(possibleCollider.GetSprite()))
					{
						// Enemy tank got hit, blow it up.
						if( possibleCollider.TypeName == "Tank")
						{
							EntityManager.GetReference().RemoveEntity(this);
							EntityManager.GetReference().RemoveEntity(possibleCollider);

							// The explosion takes the tank's Z and location.
							Entities.Explosion explosion = new Entities.Explosion(possibleCollider.Z);
							explosion.Location = possibleCollider.Location;
						}
						// Kill the Alien's beam too!
						else if (possibleCollider.TypeName == "AlienBeam")
						{
							EntityManager.GetReference().RemoveEntity(this);
							EntityManager.GetReference().RemoveEntity(possibleCollider);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a fresh hidden sprite from the rotated image at the current location, used only
		/// for overlap tests.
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

		public void Draw (Surface surface)
		{
			surface.Blit (rotsprite, location);
		}

		public Point Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}

		public string TypeName
		{
			get
			{
				return "LaserBeam";
			}
		}

		public int Z
		{
			get
			{
				return 255;
			}
		}

		public double Angle
		{
			get
			{
				return this.angle;
			}
			set
			{
				angle = value;
				rotsprite = new Surface(sprite);
				// Radians to whole degrees, negated: pi/2 gives -90.
				rotsprite.Rotate((int)(-angle * (360 / (2 * Math.PI))));
				Logger.GetReference().Write(Logger.Level.DEBUG, "LaserBeam {0}: angle: {1}", this.GetHashCode(), angle);
			}
		}
	}
}
