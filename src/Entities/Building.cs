/*
 * Static scenery: the first Building loads a shared image, and each instance queues itself with
 * the EntityManager, does nothing on tick, and is drawn at its top-left location. It offers a
 * hidden sprite so beam collision scans can test against it.
 */
using System.Drawing;
using SdlDotNet;

namespace Abduction.Entities
{
    class Building : IEntity
    {
        /// <summary>
        /// Shared by every building and loaded by the first constructor only.
        /// </summary>
        static Surface sprite;
        Point location;

        public Building()
        {
            if (sprite == null)
            {
                sprite = new Surface("../media/graphics/tiles/building.png");
            }
            Logger.GetReference().Write(Logger.Level.INFO, "Created Building {0}", this.GetHashCode());
            EntityManager.GetReference().AddEntity(this);
        }

        ~Building()
        {
            Logger.GetReference().Write(Logger.Level.INFO, "Destroyed Building {0}", this.GetHashCode());
        }

        ////////////////////////////////////////////////////////////////////////
        // Events
        ////////////////////////////////////////////////////////////////////////

        public void OnTick(object sender, TickEventArgs e)
        {
        }

        ////////////////////////////////////////////////////////////////////////
        // Interface
        ////////////////////////////////////////////////////////////////////////
            public void Draw(Surface surface)
        {
            // location is the top-left corner of the image.
            surface.Blit(sprite, location);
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
                return "Building";
            }
        }

        public int Z
        {
            get
            {
                // Sorted after aliens (7) and before beams (255), so buildings draw over aliens
                // and under beams.
                return 31;
            }
        }

        /// <summary>
        /// A new hidden sprite on each call, placed at the building's location, used only for
        /// overlap tests.
        /// </summary>
        public SdlDotNet.Sprites.Sprite GetSprite()
        {
            SdlDotNet.Sprites.Sprite retval = new SdlDotNet.Sprites.Sprite(sprite, location);
            retval.Visible = false;

            return retval;
        }
    }
}
