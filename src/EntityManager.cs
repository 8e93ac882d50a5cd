using System;
using System.Collections.Generic;
using SdlDotNet;

namespace Abduction
{
	/// <summary>
	/// Entity manager.  Manages game entities
	/// </summary>
	
	public class EntityManager
	{
		/// <summary>
		/// Created on first call to GetReference; that constructor hooks Events.Tick, so the
		/// manager ticks every entity from then on.
		/// </summary>
		private static EntityManager self;
		LinkedList<IEntity> entities;
		
		// entities awaiting inclusion at the next update step
		LinkedList<IEntity> new_entities;
		
		// entities that we're going to destory at the next update step
		LinkedList<IEntity> dead_entities;

		/// <summary>
		/// Set by ClearEntities; the next tick drops every list instead of applying queued inserts
		/// and removals.
		/// </summary>
		bool dumpThem;

		public static EntityManager GetReference()
		{
			if(self == null)
			{
				self = new EntityManager();
			}
			
			return self;
		}
		
		private EntityManager ()
		{
			entities = new LinkedList<IEntity>();
			new_entities = new LinkedList<IEntity>();
			dead_entities = new LinkedList<IEntity>();

			Events.Tick += new TickEventHandler (OnTick);
		}
		
		public void OnTick (object sender, TickEventArgs e)
		{
			// Entities are ticked before queued inserts and removals run, so an entity added or
			// removed during this loop only takes effect after it ends, keeping the list unchanged
			// while it is enumerated.
			foreach (IEntity entity in entities)
			{
			    entity.OnTick (sender, e);
			}

			// On a clear, pending adds and removals are discarded too, so an entity queued this
			// tick never enters the list.
			if(dumpThem)
			{
				this.new_entities.Clear();
				this.dead_entities.Clear();

				foreach(IEntity entity in entities)
				{
					Logger.GetReference().Write(Logger.Level.WARNING, "Entity disposed: {0} ({1})", entity.GetHashCode(), entity.TypeName);
				}

				entities.Clear();
				dumpThem = false;
				return;
			}

			InsertEntities();
			KillEntities();
		}
		
		public void Draw(Surface target)
		{
			foreach (IEntity entity in entities)
			{
				// The format names {3}, so the Z value passed as {2} never appears in the message.
				Logger.GetReference().Write(Logger.Level.INFO, "entity {0} ({1}): location {3}", entity.GetHashCode(), entity.TypeName, entity.Z, entity.Location);
				entity.Draw(target);
			}
		}
		
		public void AddEntity(IEntity entity)
		{
			// An entity already live, pending or dying is refused, so each one appears at most
			// once across the three lists.
			if(!entities.Contains(entity) && !new_entities.Contains(entity) && !dead_entities.Contains(entity))
			{
				new_entities.AddLast(entity);
				Logger.GetReference().Write(Logger.Level.INFO, "EntityManager.AddEntity {0} ({1})", entity.GetHashCode(), entity.TypeName);
			}
			else
			{
				Logger.GetReference().Write(Logger.Level.WARNING, "Trying to add entity already in lists: {0} ({1})", entity.GetHashCode(), entity.TypeName);
			}
		}
		
		public void RemoveEntity(IEntity entity)
		{
			// if this entity isn't dead, isn't already queued for removal,
			// and is actually managed by us...
			if(!dead_entities.Contains(entity) && entities.Contains(entity) && !new_entities.Contains(entity))
			{
				Logger.GetReference().Write(Logger.Level.INFO, "EntityManager.RemoveEntity {0} ({1})", entity.GetHashCode(), entity.TypeName);
				dead_entities.AddLast(entity);
			}
			else
			{
				Logger.GetReference().Write(Logger.Level.WARNING, "Trying to remove dead entity {0} ({1})", entity.GetHashCode(), entity.TypeName);
			}
		}
		
		public void ClearEntities() {
			dumpThem = true;
		}
				
		/// <summary>
		/// Returns the live list's enumerator; callers see entities as of the last update, not
		/// pending ones.
		/// </summary>
		public LinkedList<IEntity>.Enumerator GetEnumerator()
		{
			return this.entities.GetEnumerator();
		}
		
		/// <summary>
		/// Inserts entities from the new_entities list into this.entities
		/// Using Z offset for sorting.
		/// </summary>
		private void InsertEntities()
		{
			foreach(IEntity e in new_entities)
			{
				LinkedListNode<IEntity> node;
				
				// If we have no elements, insert at start..
				if(entities.Count == 0)
				{
					Logger.GetReference().Write(Logger.Level.NOTICE, "Inserting entity {0} ({1})", e.GetHashCode(), e.TypeName);
					this.entities.AddLast(e);
					continue;
				}
			
				// ...else iterate through looking for the right node!
				if(!entities.Contains(e))
				{
					for(node = entities.First; node != null; node = node.Next)
					{
						// Inserting before the first node with an equal or higher Z keeps the list
						// in ascending Z, and drawing runs front to back, so higher Z draws on
						// top. A new entity lands ahead of existing ones with the same Z.
						if(node.Value.Z >= e.Z)
						{
							Logger.GetReference().Write(Logger.Level.NOTICE, "Inserting entity {0} ({1})", e.GetHashCode(), e.TypeName);
							this.entities.AddBefore(node, e);
							// insertion complete, stop searching.
							break;
						}
					}
					
					// If we've gotten this far without breaking out,
					// we're going to insert at the end.
					if(node == null)
					{
						entities.AddLast(e);
					}
				} 
				else
				{
					Logger.GetReference().Write(Logger.Level.ERROR, "Pre-inserted entity in new list! {0} ({1})", e.GetHashCode(), e.TypeName);
				}
			}
			
			new_entities.Clear();
		}
		
		/// <summary>
		/// kills entities in the dead_entities list
		/// </summary>
		private void KillEntities()
		{
			foreach(IEntity e in dead_entities)
			{
				int i = 0;

				// Loops until no copy remains; the pass count is logged as a sign of duplicates.
				while(entities.Contains(e))
				{
					i++;
					entities.Remove(e);
				}

				Logger.GetReference().Write(Logger.Level.NOTICE, "Removing entity {0} ({1}) -- required passes: {2}", e.GetHashCode(), e.TypeName, i);
			}
			
			dead_entities.Clear();
			// Forces a collection so the finalizers that log destruction run soon after removal.
			System.GC.Collect();
		}
	}
}
