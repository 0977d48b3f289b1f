/*
 * Serializable settings types for dungeons and their rooms, each with a Clone that builds a new
 * instance and copies its collections element by element. ZDungeonSettings holds room descriptions
 * and per-room exploration settings in lists and clones each entry through that entry's own Clone.
 * ZRoomSettings holds a room's cells, objects and start positions. Constructors create empty
 * collections; the Clone methods other than the one on ZRoomSettings also accept null collections
 * and keep them null in the copy.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;
using FenriNo.Settings.Mode;
using FenriNo.Settings.Gameplay;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZRoomExplorationSettings: ICloneable
    {
        #region Variables

        public int skin                  ;                  
        public int mapRarity             ;

        public int gold                  ;
        public int orbs                  ;

        public Dictionary<string, int> monstersLevels      ;
        public Dictionary<string, int> obstaclesLevels     ;

        #endregion

        /// <summary>
        /// mapRarity starts at 1 while skin, gold and orbs start at 0, and both level maps start
        /// empty.
        /// </summary>
        public ZRoomExplorationSettings()
        {
            mapRarity = 1;
            skin      = 0;
            gold      = 0;
            orbs      = 0;

            monstersLevels  = new Dictionary<string, int>();
            obstaclesLevels = new Dictionary<string, int>();
        }

        /// <summary>
        /// Copies the four ints and builds new dictionaries whose keys are fresh string copies.
        /// Entries with an empty key are not copied, so a source holding {"": 3, "a": 2} gives a
        /// clone holding only "a". A null dictionary stays null in the clone.
        /// </summary>
        public object Clone()
        {
            ZRoomExplorationSettings clone   = new ZRoomExplorationSettings
            {
                skin                    =       skin                                ,
                gold                    =       gold                                ,
                orbs                    =       orbs                                ,
                mapRarity               =       mapRarity                           ,
                monstersLevels          =       (monstersLevels  != null) ?
                                                new Dictionary<string, int>() :
                                                null                                ,
                obstaclesLevels         =       (obstaclesLevels != null) ?
                                                new Dictionary<string, int>() :
                                                null                                ,
            };   
            
            //Clone monsters levels
            if (monstersLevels != null)
            {
                foreach (var monsterLvl in monstersLevels)
                {
                    if (!string.IsNullOrEmpty(monsterLvl.Key))
                    {
                        clone.monstersLevels[string.Copy(monsterLvl.Key)] = monsterLvl.Value;
                    }
                }
            }
            
            //Clone obstacles levels
            if (obstaclesLevels != null)
            {
                foreach (var obstacleLvl in obstaclesLevels)
                {
                    if (!string.IsNullOrEmpty(obstacleLvl.Key))
                    {
                        clone.obstaclesLevels[string.Copy(obstacleLvl.Key)] = obstacleLvl.Value;
                    }
                }
            }
            
            return clone;
        }
    }
	
	[Serializable]
	public class ZRoomSettings : ZIClonable<ZRoomSettings>
	{
		#region Variables
		
		public ZGameplayId                 id                ;
		public ZVector3                    size              ;
		public List<ZVector3>              startPositions    ;
		public List<ZRoomCellBaseSettings> cells             ;
		public List<ZRoomObjectBaseSettings> objects         ;

		#endregion

		public ZRoomSettings()
		{
			// Every new room gets a freshly generated id; ZGameplayRoomSettingsConvertor then sets
			// that id's value from the JSON.
			id             = ZGameplayId.newId;
			startPositions = new List<ZVector3>();
			cells          = new List<ZRoomCellBaseSettings>();
			objects        = new List<ZRoomObjectBaseSettings>();
		}

		/// <summary>
		/// Starts from a new room, then puts the source's id in place of the generated one. Each
		/// start position, cell and object is cloned into fresh lists. The three lists and all
		/// their elements must be non-null, because each element's Clone is called without a check.
		/// </summary>
		public ZRoomSettings Clone()
		{
			ZRoomSettings clone            = new ZRoomSettings();
			clone.id                     = id;
			
			foreach(ZVector3 position in startPositions)
			{
				clone.startPositions.Add(position.Clone());
			}
			foreach(ZRoomCellBaseSettings cell in cells)
			{
				clone.cells.Add(cell.Clone());
			}
            
            clone.objects               = new List<ZRoomObjectBaseSettings>();
			foreach (var o in objects)
			{
			    clone.objects.Add(o.Clone());
			}
			
			return clone;
		}
	}
	
	[Serializable]
	public class ZRoomSettingsDescription : ICloneable
	{
		#region Variables
		
		/// <summary>
		/// The constructor leaves roomId null; Clone copies it through its own Clone only when it
		/// is set.
		/// </summary>
		public ZGameplayId              roomId;
		
		
        public Dictionary<string, int> monsters;
		public Dictionary<string, int> obstacles;

		#endregion

		public ZRoomSettingsDescription()
		{
			monsters  = new Dictionary<string, int>();
			obstacles = new Dictionary<string, int>();
		}

		/// <summary>
		/// Uses the same rule as ZRoomExplorationSettings.Clone: null dictionaries stay null and
		/// entries with empty keys are dropped.
		/// </summary>
		public object Clone()
		{
			ZRoomSettingsDescription clone = new ZRoomSettingsDescription
			{
			    roomId    = (roomId    != null) ? (roomId.Clone()    as ZGameplayId) : null            ,
                monsters  = (monsters  != null) ? new Dictionary<string, int>()     : null            ,
			    obstacles = (obstacles != null) ? new Dictionary<string, int>()     : null            ,
			};
			
			//Clone monsters
			if (monsters != null)
			{
			    foreach (var monster in monsters)
			    {
			        if (!string.IsNullOrEmpty(monster.Key))
			        {
			            clone.monsters[string.Copy(monster.Key)] = monster.Value;
			        }
			    }
			}
			
			//Clone obstacles
			if (obstacles != null)
			{
			    foreach (var obstacle in obstacles)
			    {
			        if (!string.IsNullOrEmpty(obstacle.Key))
			        {
			            clone.obstacles[string.Copy(obstacle.Key)] = obstacle.Value;
			        }
			    }
			}
            
            return clone;
		}
	}
	
	[Serializable]
	public class ZDungeonSettings : ICloneable
	{
		#region Variables
		
		public ZGameplayId                       id                      ;
        public string                            name                    ;
        public List<ZRoomSettingsDescription>    rooms                   ;

		public List<ZRoomExplorationSettings>    roomsExplorationSettings;
		public ZIExploreModeSettings             exploreModeSettings     ;
		public ZStarsSettings                    starsSettings           ;

		#endregion

		/// <summary>
		/// name, exploreModeSettings and starsSettings start null; only the id and the two lists
		/// are created here.
		/// </summary>
		public ZDungeonSettings()
		{
			id                       = ZGameplayId.newId;
			rooms                    = new List<ZRoomSettingsDescription>();
			roomsExplorationSettings = new List<ZRoomExplorationSettings>();
		}

		/// <summary>
		/// A null or empty name becomes string.Empty in the clone. Rooms and exploration settings
		/// are cloned entry by entry through their own Clone, and null entries are added as null,
		/// so each list keeps its length and order. The mode and star settings are cloned when
		/// present, and each as cast yields null if a Clone returns some other type.
		/// </summary>
		public object Clone()
		{
		    ZDungeonSettings clone = new ZDungeonSettings
		    {
		        id                       = (id         != null) ? id.Clone() as ZGameplayId            : null       ,
                
                name                     = (string.IsNullOrEmpty(name))                                ?
                                            string.Empty                                               :
                                            string.Copy(name)                                          ,
                rooms                    = (rooms      != null) ? new List<ZRoomSettingsDescription>() : null       ,
                roomsExplorationSettings = (roomsExplorationSettings != null) ? new List<ZRoomExplorationSettings>() : null,
                
                exploreModeSettings      = (exploreModeSettings != null) ?
		                                    exploreModeSettings.Clone() as ZIExploreModeSettings         : 
		                                    null                                                        ,
		        starsSettings            = (starsSettings != null) ? 
                                            starsSettings.Clone() as ZStarsSettings                 :
                                            null                                                    
		    };
		    
		    //Clone rooms
		    if (rooms != null)
		    {
		        foreach (var room in rooms)
		        {
		            clone.rooms.Add((room != null) ? room.Clone() as ZRoomSettingsDescription : null);
		        }
		    }
		    
		    //Clone room explorations settings
		    if (roomsExplorationSettings != null)
		    {
		        foreach (var exploration in roomsExplorationSettings)
		        {
		            clone.roomsExplorationSettings.Add((exploration != null) ?
		                                                   exploration.Clone() as ZRoomExplorationSettings :
		                                                   null);
		        }
		    }
		    
			return clone;
		}
	}
}
