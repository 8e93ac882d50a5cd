using System;
using System.Drawing;

using SdlDotNet;
using SdlDotNet.Sprites;

namespace Abduction.Entities {

	/// <summary>
	/// Projectile fired by the secondary mouse button; it grows as it travels and disappears after
	/// MAX_DISTANCE or on the first entity it touches.
	/// </summary>
	public class TractorBeam : IEntity {
		private const double MAX_DISTANCE = 150;

		/// <summary>
		/// Shared by every beam and loaded only by the first one constructed.
		/// </summary>
		private static Surface sprite;
		private static Sound sfx;

		/// <summary>
		/// Rebuilt on each Draw; GetSprite reads it, so Angle must be set before the first
		/// collision check.
		/// </summary>
		private Surface rotsprite;
		private double angle;
		private Point location;
		private double travelled;

		public TractorBeam() {
			if (sfx == null) sfx = new Sound("../media/sound/tractor.wav");
			if (sprite == null) sprite = new Surface("../media/graphics/sprites/tractor.png");

			Logger.GetReference().Write(Logger.Level.DEBUG, "Created TractorBeam {0}", this.GetHashCode());
			EntityManager.GetReference().AddEntity(this);
		}
		~TractorBeam() {
			Logger.GetReference().Write(Logger.Level.DEBUG, "Destroyed TractorBeam {0}", this.GetHashCode());
		}

		/*****************************
		 * Implement IEntity methods *
		 *****************************/
		public void OnTick(Object sender, TickEventArgs e) {
			// If this is the first tick
			if (travelled == 0) sfx.Play();

			// Calculate movement
			int inc = e.TicksElapsed / 6;

			// Each axis moves by the whole pixels of the distance so far, so the fractions add up
			// and the beam keeps its angle.
			location.X += (int) (Math.Cos(angle) * (travelled + inc)) - (int) (Math.Cos(angle) * travelled);
			location.Y += (int) (Math.Sin(angle) * (travelled + inc)) - (int) (Math.Sin(angle) * travelled);
			// Counts the full step, not the truncated pixels, so the lifetime is the same at every
			// angle: 150 units is about 900 ms at 6 ticks per unit.
			travelled += inc;

			// If travelled MAX_DISTANCE, remove Entity
			if (travelled >= MAX_DISTANCE) {
				// Returning here skips the collision pass for a beam that has already expired.
				EntityManager.GetReference().RemoveEntity(this);
				return;
			}

			// Check for collisions with other Entities
			// If another entity is hit, remove the beam; if it is an Alien, remove it too
			Sprite me = GetSprite();
			// The beam and any alien are removed while the manager is still being enumerated, so
			// RemoveEntity must tolerate that.
			var entities = EntityManager.GetReference().GetEnumerator();
			while (entities.MoveNext()) {
				IEntity entity = entities.Current;
				// Any entity other than the beam and the craft that fires it stops it.
				if (entity != this && entity.TypeName != "Player" && me.IntersectsWith(entity.GetSprite())) {
					EntityManager.GetReference().RemoveEntity(this);
					if (entity.TypeName == "Alien") {
						EntityManager.GetReference().RemoveEntity(entity);
						((Abduction.GameStates.PlayState) Game.GetReference().GetCurrentState()).PlayerEntity.Score += 1;
						// Add a new Alien Entity
						Random rnd = new Random();
						// Replaces the captured alien so the count on the field stays steady; the
						// grid spacing matches the map tiles.
						IEntity new_entity = new Alien();
						new_entity.Location = new Point((28 * rnd.Next(1,28) + 14), (14 * rnd.Next(13,42) + 7));
					}
					// The first entity touched uses up the beam.
					return;
				}
			}
		}
		public void Draw(Surface surface) {
			rotsprite = new Surface(sprite);
			Point p = new Point(location.X, location.Y);
			// The rotation sign is the reverse of the one used in Angle, because this copy is the
			// one that is drawn.
			rotsprite.Rotate((int) (-angle * 180/Math.PI));
			// The scale rises from 0 at launch to 1 at MAX_DISTANCE.
			rotsprite.Scale(travelled / MAX_DISTANCE);
			p.X -= rotsprite.Size.Width / 2;
			p.Y -= rotsprite.Size.Height / 2;
			surface.Blit(rotsprite, p);
		}
		public Point Location {
			get {
				return location;
			}
			set {
				location = value;
				Logger.GetReference().Write(Logger.Level.ERROR, "TractorBeam {0}: location: {1}", this.GetHashCode(), location);
			}
		}
		public string TypeName {
			get {
				return "TractorBeam";
			}
		}
		public int Z {
			get {
				// Drawn above ordinary entities but below the player and the InfoBox.
				return 511;
			}
		}
		public Sprite GetSprite() {
			Point p = new Point(location.X, location.Y);
			p.X -= rotsprite.Size.Width / 2;
			p.Y -= rotsprite.Size.Height / 2;
			Sprite s = new Sprite(rotsprite, p);
			s.Visible = false;
			return s;
		}

		/*************************
		 * set angle and changes *
		 *************************/
		public double Angle {
			get {
				return angle;
			}
			set {
				angle = value;
				rotsprite = new Surface(sprite);
				rotsprite.Rotate((int) (angle * 180/Math.PI));
				Logger.GetReference().Write(Logger.Level.ERROR, "TractorBeam {0}: angle: {1}", this.GetHashCode(), angle);
			}
		}
	} // End TractorBeam subclass
}
