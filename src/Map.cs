using System;
using System.Drawing;

using SdlDotNet;
using SdlDotNet.Sprites;

namespace Abduction {
	/// <summary>
	/// Background made of randomly chosen tiles on a 1024x768 surface.
	/// </summary>
	public class Map
	{
		/***********
		 * members *
		 ***********/
		private Surface map;


		/***************
		 * constructor *
		 ***************/
		public Map(string filename) {
			// Load appropriate tiles...
			Surface[] tiles = new Surface[3];
			tiles[0] = new Surface("../media/graphics/tiles/blank.png");
			tiles[1] = new Surface("../media/graphics/tiles/ground.png");
			tiles[2] = new Surface("../media/graphics/tiles/mushrooms.png");


			Random rnd = new Random();

			// Load the entire map to a Surface
			this.map = new Surface(1024, 768);

			Point location = new Point();
			// Two offset passes of a 28x14 grid fill an isometric diamond layout; rows above index
			// 6 stay blank for the HUD.
			for (int x = 28; x > 0; x--) {
				for (int y = 42; y > 6; y--) {
					location.X = (x-1)*28 + 14;
					location.Y = (y-1)*14 + 7;
					// Next(1,3) picks the ground or the mushroom tile.
					this.map.Blit(tiles[rnd.Next(1,3)], location);
					location.X = (x-1)*28;
					location.Y = (y-1)*14;
					this.map.Blit(tiles[rnd.Next(1,3)], location);
				}
			}
		}

		/// <summary>
		/// Copies the region at location from the map to the origin of dest.
		/// </summary>
		public void BlitRegion(Surface dest, Point location, Size size) {
                		dest.Blit(map, new Point(0,0), new Rectangle(location, size));
		}

	} // End class Map

} // End namespace Abduction
