// The project's own stand-in for the SdlDotNet library: only the members that the game calls,
// handing on to SDL 1.2 through Tao.Sdl.
using System.Collections.Generic;
using System.Drawing;
using Tao.Sdl;

namespace SdlDotNet.Sprites
{
	/// <summary>
	/// A surface at a place on the screen.
	/// </summary>
	public class Sprite
	{
		Point position;

		protected Sprite()
		{
		}

		public Sprite(Surface surface, Point topLeft)
		{
			Surface = surface;
			position = topLeft;
		}

		/// <summary>
		/// What is drawn and measured.
		/// </summary>
		internal virtual Surface Surface { get; set; }

		public bool Visible { get; set; } = true;

		public int Width
		{
			get { return Surface.Width; }
		}

		public int Height
		{
			get { return Surface.Height; }
		}

		public Point Center
		{
			get { return new Point(position.X + Width / 2, position.Y + Height / 2); }
			set { position = new Point(value.X - Width / 2, value.Y - Height / 2); }
		}

		/// <summary>
		/// Whether the two rectangles overlap; hidden sprites count too.
		/// </summary>
		public bool IntersectsWith(Sprite other)
		{
			return new Rectangle(position, Surface.Size).IntersectsWith(new Rectangle(other.position, other.Surface.Size));
		}

		public void Render(Surface destination)
		{
			if (Visible)
			{
				destination.Blit(Surface, position);
			}
		}
	}

	/// <summary>
	/// A sprite that shows the frames of its current animation in turn while Animate is set.
	/// </summary>
	public class AnimatedSprite : Sprite
	{
		int frame;

		public Dictionary<string, Animation> Animations { get; } = new Dictionary<string, Animation>();

		public string CurrentAnimation { get; set; }

		public bool Animate { get; set; }

		public Color TransparentColor
		{
			set
			{
				foreach (Animation animation in Animations.Values)
				{
					foreach (Surface each in animation.Frames.Frames)
					{
						each.SetTransparentColor(value);
					}
				}
			}
		}

		internal override Surface Surface
		{
			get
			{
				Animation current = Animations[CurrentAnimation];
				if (Animate)
				{
					frame = Sdl.SDL_GetTicks() / current.Delay;
				}
				List<Surface> frames = current.Frames.Frames;
				return frames[frame % frames.Count];
			}
		}
	}

	public class Animation
	{
		internal readonly SurfaceCollection Frames;
		internal readonly int Delay;

		public Animation(SurfaceCollection frames, int millisecondsPerFrame)
		{
			Frames = frames;
			Delay = millisecondsPerFrame;
		}
	}

	/// <summary>
	/// The frames of one row of a sheet, left to right.
	/// </summary>
	public class SurfaceCollection
	{
		internal readonly List<Surface> Frames = new List<Surface>();

		public SurfaceCollection(Surface sheet, Size frame, int row)
		{
			for (int x = 0; x + frame.Width <= sheet.Width; x += frame.Width)
			{
				Surface each = new Surface(frame.Width, frame.Height);
				each.Blit(sheet, Point.Empty, new Rectangle(new Point(x, row * frame.Height), frame));
				Frames.Add(each);
			}
		}
	}

	/// <summary>
	/// A line of text, rendered again whenever it is set.
	/// </summary>
	public class TextSprite : Sprite
	{
		readonly Font font;
		readonly Color color;

		public TextSprite(string text, Font font, Color color)
		{
			this.font = font;
			this.color = color;
			Text = text;
		}

		public string Text
		{
			set { Surface = new Surface(SdlTtf.TTF_RenderText_Blended(font.Handle, value, new Sdl.SDL_Color(color.R, color.G, color.B)), true); }
		}
	}
}
