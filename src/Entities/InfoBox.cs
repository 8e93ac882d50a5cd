/*
 * A display entity that shows the score, play time and a health bar. Each tick it copies score and
 * health from the current PlayState's player and formats the time since it was built as m:ss. Once
 * three minutes have passed, that tick switches the game to EndgameState. Draw stacks the two text
 * lines at the top left and draws the bar below them.
 */
using System;
using System.Drawing;

using SdlDotNet;
using SdlDotNet.Sprites;

namespace Abduction.Entities {

	class InfoBox : IEntity {
		private TextSprite aliens_sprite;
		private TextSprite time_sprite;
		private DateTime start_time;
		private string time_string;
		private Rectangle health_box;
		private Rectangle health_bar;
		private int health;
		private int score;

		public InfoBox() {
			SdlDotNet.Font font = new SdlDotNet.Font("../media/FreeSans.ttf", 20);
			this.aliens_sprite = new TextSprite(" ", font, Color.White);
                        this.health_box = new Rectangle(6, 60, 164, 24);
                        this.health_bar = new Rectangle(8, 62, 160, 20);
			this.time_sprite = new TextSprite(" ", font, Color.White);
			this.start_time = DateTime.Now;

			EntityManager.GetReference().AddEntity(this);
		}
		~InfoBox() {
			Logger.GetReference().Write(Logger.Level.DEBUG, "Destroyed InfoBox {0}", this.GetHashCode());
		}

		/*****************************
		 * Implement IEntity methods *
		 *****************************/
		public void OnTick(Object sender, TickEventArgs e) {
			try {
				// The cast throws when the current state is not a PlayState; the catch at the end
				// makes that tick do nothing.
				Abduction.GameStates.PlayState gs = (Abduction.GameStates.PlayState) Game.GetReference().GetCurrentState();
				Player pe = gs.PlayerEntity;
				this.score = pe.Score;
				this.health = pe.Health;

				// Calculate playtime time is DateTime.Now - starttime
		 		TimeSpan curPlaytime = DateTime.Now - this.start_time;
		 		this.time_string = curPlaytime.Minutes + ":";
		 		// Pads the seconds to two digits, e.g. 65 seconds gives "1:05".
		 		if (curPlaytime.Seconds < 10)
					this.time_string += "0" + curPlaytime.Seconds;
				else
					this.time_string += curPlaytime.Seconds;

				// If playtime >= 3 mins, change state to EndgameState.
		 		if (curPlaytime.Minutes >= 3)
					Game.GetReference().ChangeState(new Abduction.GameStates.EndgameState());
			}
			catch (InvalidCastException) { }
		}
		public void Draw(Surface surface) {
			// Draw text box...
			this.aliens_sprite.Text = " Aliens captured: " + this.score;
			// Setting the centre to half the width and height puts the text's top-left corner at
			// the origin.
			this.aliens_sprite.Center = new Point(this.aliens_sprite.Width/2, this.aliens_sprite.Height/2);
			this.aliens_sprite.Render(surface);

			// Draw time box...
			this.time_sprite.Text = " Time: " + time_string;
			// Shifts the time line down by the height of the score line so the two don't overlap.
			this.time_sprite.Center = new Point(this.time_sprite.Width/2, this.time_sprite.Height/2 + this.aliens_sprite.Height);
			this.time_sprite.Render(surface);

			// Draw health bar...
			// Draw box
			surface.DrawBox(health_box, Color.White);
			// Draw health
			Rectangle new_rect = new Rectangle(health_bar.Location, health_bar.Size);
			// The full bar is filled black first, so the red part drawn over it shows the lost
			// health as black.
			surface.DrawFilledBox(health_bar, Color.Black);
			// Health is read as a percent of the 160-pixel bar, e.g. health 50 gives a width of
			// 80.
			new_rect.Width = (int) (health_bar.Width * ((float) health  / 100));
			if (new_rect.Width < 0)
				new_rect.Width = 0;
			surface.DrawFilledBox(new_rect, Color.Red);
		}
		public Point Location {
			get { return new Point(0, 0); }
			set { }
		}
		public string TypeName {
			get { return "InfoBox"; }
		}
		public int Z {
			get { return Int32.MaxValue; }
		}
		public Sprite GetSprite() {
			// A new invisible 1 by 1 sprite is built on every call, because the box has no sprite
			// of its own.
			Sprite s = new Sprite(new Surface(1, 1), new Point(0, 0));
			s.Visible = false;
			return s;
		}
	} // End class InfoBox
}
