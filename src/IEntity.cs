using System;
using System.Drawing;

using SdlDotNet.Sprites;

namespace Abduction {

	/********************************************************************
	 * All classes derived from IEntity must implement these methods    *
	 ********************************************************************/
	public interface IEntity
	{
		/***********
		 * Methods *
		 ***********/
		void OnTick(Object sender, SdlDotNet.TickEventArgs e);
		/// <summary>
		/// Every game object implements this; the EntityManager ticks and draws entities in order
		/// of Z.
		/// </summary>
		void Draw(SdlDotNet.Surface surface);

		/***************
		 * Properties *
		 **************/
		Point Location
		{
			get;
			set;
		}
		string TypeName
		{
			get;
		}
		int Z
		{
			get;
		}
		/// <summary>
		/// Used for collision tests; entities that are never shown return an invisible sprite.
		/// </summary>
		Sprite GetSprite();

	} // End Interface IEntity

} // End namespace Abduction
