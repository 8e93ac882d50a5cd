/*
 * An explosion entity that adds itself to the entity manager when built, loops an animation cut
 * from a sprite sheet, plays a sound on its first tick and removes itself once its tick time
 * reaches 500. Its location is the sprite centre.
 */
using System;
using System.Drawing;

using SdlDotNet;
using SdlDotNet.Sprites;

namespace Abduction.Entities {

        class Explosion : IEntity {
		private int zorder;
		private AnimatedSprite sprite = new AnimatedSprite();
		private const int MAX_LIFETIME = 500;
		private int lifetime;
		private static Sound sfx;

		public Explosion(int z) {
			// The sound is static and is loaded by the first explosion only, so all later
			// explosions share it.
			if (sfx == null) sfx = new Sound("../media/sound/boom.wav");
			zorder = z;
			Surface animation = new Surface("../media/graphics/sprites/boom.png");
                        // Each frame is cut 28 by 56 pixels from the sheet.
                        SurfaceCollection frames = new SurfaceCollection(animation, new Size(28, 56), 0);
                        this.sprite.Animations.Add("Explode", new Animation(frames, 100));
                        this.sprite.TransparentColor = Color.Magenta;
                        this.sprite.CurrentAnimation = "Explode";
			this.sprite.Animate = true;
			EntityManager.GetReference().AddEntity(this);
		}
		~Explosion() {
			Logger.GetReference().Write(Logger.Level.DEBUG, "Destroyed Explosion {0}", this.GetHashCode());
		}

		/*************************
		 * Implement IEntity methods
		 *************************/
		public void OnTick(Object sender, TickEventArgs e) {
			// If this is first tick, play explosion sfx
			if (this.lifetime == 0) sfx.Play();
			// Append ticks elapsed to lifetime. When lifetime == MAX_LIFETIME, remove Entity
			lifetime += e.TicksElapsed;
			// Uses >= because lifetime grows by whole tick steps and can skip past 500, e.g. 480 +
			// 30 = 510.
			if (this.lifetime >= MAX_LIFETIME) {
				EntityManager.GetReference().RemoveEntity(this);
			}
		}
		public void Draw(Surface surface) {
			this.sprite.Render(surface);
		}
		public Point Location {
			get { return this.sprite.Center; }
			set { this.sprite.Center = value; }
		}
		public string TypeName {
			get { return "Explosion"; }
		}
		public int Z {
			get { return this.zorder; }
		}
		public Sprite GetSprite() {
				return this.sprite;
		}	

	} // End Explosion subclass
}
