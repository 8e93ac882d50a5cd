using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Abduction.Entities;
using Abduction.GameStates;
using SdlDotNet;
using Xunit;

namespace Abduction.Tests
{
	/// <summary>
	/// The game as the program joins it: Game's states and handlers, time passed through
	/// Game.OnTick and EntityManager.OnTick at 40 ms a tick. Run from bin/ with SDL's dummy drivers.
	/// </summary>
	public class GameTests
	{
		static int now = 1000;

		static Game StartPlay()
		{
			Game game = Game.GetReference();
			game.ChangeState(new IntroState());
			EntityManager.GetReference().ClearEntities();
			Tick();
			game.ChangeState(new PlayState());
			Tick();
			return game;
		}

		static void Tick(int times = 1)
		{
			for (int i = 0; i < times; i++)
			{
				now += 40;
				TickEventArgs e = new TickEventArgs(now, 40);
				Game.GetReference().OnTick(null, e);
				EntityManager.GetReference().OnTick(null, e);
			}
		}

		static List<IEntity> Live(string typeName)
		{
			List<IEntity> found = new List<IEntity>();
			LinkedList<IEntity>.Enumerator each = EntityManager.GetReference().GetEnumerator();
			while (each.MoveNext())
			{
				if (each.Current.TypeName == typeName)
				{
					found.Add(each.Current);
				}
			}
			return found;
		}

		/// <summary>
		/// Moves the aliens and tanks, all but keep, to the bottom left corner, out of the way.
		/// </summary>
		static void ClearTheWay(params IEntity[] keep)
		{
			foreach (IEntity each in Live("Alien").Concat(Live("Tank")).Except(keep))
			{
				each.Location = new Point(40, 560);
			}
		}

		static Player Craft()
		{
			return ((PlayState)Game.GetReference().GetCurrentState()).PlayerEntity;
		}

		[Fact]
		public void PlayStartsWithTheCraftTenAliensTwoTanksAndTheHud()
		{
			StartPlay();
			Tick(3);

			Assert.Single(Live("Player"));
			Assert.Equal(10, Live("Alien").Count);
			Assert.Equal(2, Live("Tank").Count);
			Assert.Single(Live("InfoBox"));
		}

		[Fact]
		public void TractorBeamCapturesAnAlienSomeWayOffAndEveryFifthCaptureAddsATank()
		{
			Game game = StartPlay();
			Player craft = Craft();
			Alien alien = (Alien)Live("Alien")[0];
			alien.AllowMovement = false;
			alien.Location = new Point(craft.Location.X + 60, craft.Location.Y);
			ClearTheWay(alien);
			craft.Score = 4;

			game.OnMouseButtonDown(null, new MouseButtonEventArgs(MouseButton.SecondaryButton, alien.Location.X, alien.Location.Y));
			Tick(20);

			Assert.Equal(5, craft.Score);
			Assert.DoesNotContain(alien, Live("Alien"));
			Assert.Equal(10, Live("Alien").Count);
			Assert.Equal(3, Live("Tank").Count);
		}
	}
}
