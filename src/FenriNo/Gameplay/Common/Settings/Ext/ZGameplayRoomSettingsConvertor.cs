/*
 * Turns the JSON of one dungeon room into a ZRoomSettings wrapped in a ZSettingsEnvelope.
 * TryConvert parses the text and checks that its "id" passes CanConvertSettings. It then builds
 * the room in two passes over the same JSON object: ParseCells creates the room and fills its grid
 * cells from the "cells" array, and ParseObjects appends entries from the "objects" array. For
 * each entry, the integer "type" selects a settings class and its default values, and ReadFields
 * then copies matching public fields from the JSON onto that instance through reflection. The
 * nested enums hold the integer codes the JSON uses for cell and object types.
 */
using Newtonsoft.Json.Linq;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Core;
using System.Reflection;
using System;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.Gameplay.Common.Settings.Ext
{
    public class ZGameplayRoomSettingsConvertor : ZJsonBaseSettingsConvertor
    {
        #region Overrides
        
        /// <summary>
        /// Accepts a key when what is left after deleting "room_" parses as a long. For example,
        /// "room_42" becomes "42" and returns true, "42" with no prefix also returns true, and
        /// "room_abc" returns false. long.TryParse with default styles also allows surrounding
        /// whitespace and a leading sign, so "room_-7" passes too. A null key makes Replace throw
        /// before any parsing.
        /// </summary>
        public override bool CanConvertSettings(string settingsKey)
        {
            bool result = false;
            
            #region Condition "room_guid"
            
            // Replace removes every occurrence of the text anywhere in the key, not only a leading
            // prefix.
            string roomId = settingsKey.Replace("room_", "");
            
            long guid = -1;
            if (long.TryParse(roomId, out guid))
            {
                result = true;
            }
            
            #endregion
            
            return result;
        }
        
        /// <summary>
        /// Returns false with result null when the JSON has no "id" or the id fails
        /// CanConvertSettings. Because the key rule is reused here, the JSON's own id must look
        /// like "room_&lt;number&gt;" or a bare number. Text that is not valid JSON, or whose
        /// top-level value is not an object, makes JObject.Parse throw instead of returning false.
        /// </summary>
        public override bool TryConvert(string json, out ZSettingsEnvelope result)
        {
            bool success = false;

            result = null;
            JObject roomSection = JObject.Parse(json);
            if (roomSection != null)
            {
                if (roomSection.SelectToken("id") != null)
                {
                    string id = roomSection.Value<string>("id");
                    if (CanConvertSettings(id))
                    {
                        // On success the envelope key is the id string read from the JSON, and its
                        // value is the ZRoomSettings object itself.
                        SettingsInfo settings = ParseRoomSettings(roomSection);
                        if (settings != null)
                        {
                            result          = new ZSettingsEnvelope
                            {
                                key   = settings.key,
                                value = settings.settings
                            };
                        }
                            
                        success = true;
                    }
                }
            }
            
            return success;
        }
        
        #endregion
        
        #region Internal
        
        /// <summary>
        /// Cells must be parsed first, because ParseCells is what creates the room and sets its id;
        /// ParseObjects only appends to the room it is handed.
        /// </summary>
        SettingsInfo ParseRoomSettings(JObject section)
        {
            ZRoomSettings room  = ParseCells(section);
            
            ParseObjects(section, ref room);
            
            return new SettingsInfo
            {
                key         = room.id.value,
                settings    = room
            };
        }
        
        /// <summary>
        /// The room constructor assigns a freshly generated ZGameplayId. The nested initializer,
        /// written without new, then sets value on that existing id rather than replacing it, so
        /// the id carries the JSON "id" string. The section must contain a "cells" array: if the
        /// key is missing, Value&lt;JArray&gt; returns null and the foreach throws.
        /// </summary>
        ZRoomSettings ParseCells(JObject roomSection)
        {
            ZRoomSettings room = new ZRoomSettings
            {
                id  =
                {
                    value   = roomSection.Value<string>("id")
                }
            };
            
            JArray array = roomSection.Value<JArray>("cells");
            foreach (JToken cell in array)
            {
                ParseCellSettings(cell, ref room);
            }
            
            return room;
        }
        
        /// <summary>
        /// Maps the integer "type" to a cell settings class. Floor and Start both become general
        /// floors, Grill becomes a floor with the Grill floor type, and the three tower codes share
        /// one class that differs only in towerType. Wall, Gate and Hole each get their own class.
        /// Values set in this switch are only defaults, because ReadFields runs next and overrides
        /// any field the JSON names.
        /// </summary>
        void    ParseCellSettings(JToken cellSection, ref ZRoomSettings roomSettings)
        {
            ZCellType cellType = (ZCellType)cellSection.Value<int>("type");
            
            ZRoomCellBaseSettings cell = null;
            switch (cellType)
            {
                case ZCellType.Floor:
                    cell = new ZRoomCellFloorSettings
                    {
                        floorType = ZFloorType.General
                    };
                    break;
                    
                case ZCellType.Start:
                    cell = new ZRoomCellFloorSettings
                    {
                        floorType = ZFloorType.General
                    };
                    break;
                    
                case ZCellType.Wall:
                    cell = new ZRoomCellWallSettings();
                    break;
                    
                case ZCellType.Gate:
                    cell = new ZRoomCellGateSettings();
                    break;
                    
                case ZCellType.TowerBig:
                    cell = new ZRoomCellTowerSettings
                    {
                        towerType = ZRoomCellTowerSettings.TowerType.Big
                    };
                    break;
                    
                case ZCellType.TowerFire:
                    cell = new ZRoomCellTowerSettings
                    {
                        towerType = ZRoomCellTowerSettings.TowerType.Fire
                    };
                    break;
                    
                case ZCellType.TowerSmall:
                    cell = new ZRoomCellTowerSettings
                    {
                        towerType = ZRoomCellTowerSettings.TowerType.Small
                    };
                    break;
                    
                case ZCellType.Grill:
                    cell = new ZRoomCellFloorSettings
                    {
                        floorType = ZFloorType.Grill
                    };
                    break;

                case ZCellType.Hole:
                    cell = new ZRoomCellHoleSettings();
                    break;
            }
            
            // ReadFields runs before the Start check, so the positionInRoom recorded for a start
            // cell already reflects what the JSON supplied rather than the cell's default.
            ReadFields(cellSection, cell);

            if (cell != null)
            {
                // A start cell is kept twice: as an ordinary general floor in cells and as its
                // position in startPositions.
                if (cellType == ZCellType.Start)
                {
                    roomSettings.startPositions.Add(cell.positionInRoom);
                }
                roomSettings.cells.Add(cell);    
            }
        }
        
        /// <summary>
        /// Appends every entry of the "objects" array in JSON order. As with cells, a missing array
        /// gives null and the foreach throws.
        /// </summary>
        void    ParseObjects(JToken section, ref ZRoomSettings roomSettings)
        {
            JArray objects = section.Value<JArray>("objects");
            foreach (JToken objectSection in objects)
            {
                AddObjectSettings(objectSection, ref roomSettings);
            }
        }
        
        /// <summary>
        /// Chooses the settings class from the integer "type" and attaches starting components. The
        /// five monster types get health 1 and attack 1, while Vase, Chest, Barrel and Bulb get
        /// health 1 only. The Fire, Thorns and Fireball traps get attack -1, and Canon and the
        /// decoration types get no components. ReadFields then copies JSON values onto the
        /// instance, so the defaults set here hold only for fields the JSON leaves out.
        /// </summary>
        void    AddObjectSettings(JToken objectSection, ref ZRoomSettings roomSettings)
        {
            ZObjectType objectType = (ZObjectType)objectSection.Value<int>("type");
            
            ZRoomObjectBaseSettings settings = null;
            switch (objectType)
            {
                case ZObjectType.Vase:
                    settings = new ZObstacleVaseSettings();
                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    break;
                    
                case ZObjectType.Slime:
                    settings = new ZMonsterSlimeSettings();
                    
                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    settings.components.Add(new ZAttackComponentSettings
                    {
                        baseValue = 1
                    });
                    break;
                    
                case ZObjectType.Ork:
                    settings = new ZMonsterOrkSettings();
                    
                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    
                    settings.components.Add(new ZAttackComponentSettings
                    {
                        baseValue = 1
                    });
                    break;
                    
                case ZObjectType.Bush:
                    settings = new ZDecorationBushSettings();
                    break;
                    
                case ZObjectType.Chest:
                    settings = new ZObstacleChestSettings();
                    
                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    break;
                    
                case ZObjectType.FountainSmall:
                    // The three fountain codes share one class and differ only in fountainType.
                    settings = new ZDecorationFountainSettings
                    {
                        fountainType = ZFountainType.Small
                    };
                    break;
                    
                case ZObjectType.FountainLion:
                    settings = new ZDecorationFountainSettings
                    {
                        fountainType = ZFountainType.Lion
                    };
                    break;
                    
                case ZObjectType.FountainFire:
                    settings = new ZDecorationFountainSettings
                    {
                        fountainType = ZFountainType.Fire
                    };
                    break;
                    
                case ZObjectType.Box:
                    settings = new ZDecorationBoxSettings();
                    break;
                    
                case ZObjectType.Monument:
                    settings = new ZDecorationMonumentSettings();
                    break;
                    
                case ZObjectType.Vader:
                    settings = new ZMonsterVaderSettings();
                    
                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    settings.components.Add(new ZAttackComponentSettings
                    {
                        baseValue = 1
                    });
                    break;
                    
                case ZObjectType.PoisonSlime:
                    settings = new ZMonsterPoisonSlimeSettings();

                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    settings.components.Add(new ZAttackComponentSettings
                    {
                        baseValue = 1
                    });
                    break;
                    
                case ZObjectType.Octopus:
                    settings = new ZMonsterOctopusSettings();
                    
                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    settings.components.Add(new ZAttackComponentSettings
                    {
                        baseValue = 1
                    });
                    break;

                case ZObjectType.Fire:
                    settings = new ZObstacleFireTrapSettings();
                    
                    settings.components.Add(new ZAttackComponentSettings
                    {
                        baseValue = -1
                    });
                    break;
                    
                case ZObjectType.Thorns:
                    settings = new ZObstacleThornTrapSettings();

                    settings.components.Add(new ZAttackComponentSettings
                    {
                        baseValue = -1
                    });
                    break;

                case ZObjectType.Canon:
                    settings = new ZObstacleFireBallCanonSettings();
                    break;

                case ZObjectType.Fireball:
                    settings = new ZObstacleFireBallSettings();

                    settings.components.Add(new ZAttackComponentSettings
                    {
                        baseValue = -1
                    });
                    break;

                case ZObjectType.Flag:
                    settings = new ZDecorationFlagSettings();
                    break;

                case ZObjectType.TableBook:
                    settings = new ZDecorationTableBookSettings();
                    break;

                case ZObjectType.Candle:
                    settings = new ZDecorationCandleSettings();
                    break;

                case ZObjectType.SkullCage:
                    settings = new ZDecorationSkullCageSettings();
                    break;

                case ZObjectType.Barrel:
                    settings = new ZObstacleBarrelSettings();

                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    break;

                case ZObjectType.Plant:
                    settings = new ZDecorationPlantSettings();
                    break;

                case ZObjectType.Cage:
                    settings = new ZDecorationCageSettings();
                    break;

                case ZObjectType.Chair:
                    settings = new ZDecorationChairSettings();
                    break;

                case ZObjectType.RackArms:
                    settings = new ZDecorationRackArmsSettings();
                    break;

                case ZObjectType.Sewage:
                    settings = new ZDecorationSewageSettings();
                    break;

                case ZObjectType.Table:
                    settings = new ZDecorationTableSettings();
                    break;

                case ZObjectType.Wall:
                    // Wall is the only object whose variant is read inside this switch: the
                    // integer under "wallType" is cast straight to WallType and placed in the
                    // initializer.
                    ZDecorationWallSettings.WallType wallType = 
                        (ZDecorationWallSettings.WallType)objectSection.Value<int>("wallType");

                    settings = new ZDecorationWallSettings
                    {
                        wallType = wallType
                    };
                    break;
                case ZObjectType.Brain:
                    settings = new ZDecorationBrainSettings();
                    break;
                case ZObjectType.Bulb:
                    settings = new ZObstacleBulbSettings();
                    settings.components.Add(new ZHealthComponentSettings
                    {
                        baseValue = 1
                    });
                    break;
                case ZObjectType.Flycatcher:
                    settings = new ZDecorationFlycatcherSettings();

                    break;
                case ZObjectType.Pipe:
                    settings = new ZDecorationPipeSettings();
                    break;
                case ZObjectType.BrokenPipe:
                    settings = new ZDecorationBrokenPipeSettings();
                    break;
            }

            // Fields are copied after the defaults above, so values present in the JSON take
            // precedence over them.
            ReadFields(objectSection, settings);
            
            if (settings != null)
            {
                roomSettings.objects.Add(settings);    
            }
        }
        
        /// <summary>
        /// Copies JSON values onto the public instance fields of obj, matching each field by its
        /// exact C# name as a key of the given token. Fields whose name is absent keep whatever the
        /// constructor or caller set. ZVector3 fields are rebuilt from integer x, y and z, so
        /// {"x":2,"y":0,"z":3} becomes a new ZVector3 of (2, 0, 3). ZGameplayId fields are never
        /// read, enum fields are read as their integer code, and every other type goes through
        /// JToken.ToObject with the field's declared type. obj must not be null, since its runtime
        /// type is taken first.
        /// </summary>
        void ReadFields(JToken objectSection, object obj)
        {
            FieldInfo[] fields = obj.GetType()
                                    .GetFields(BindingFlags.Public | 
                                               BindingFlags.Instance | 
                                               BindingFlags.FlattenHierarchy);

            foreach (FieldInfo field in fields)
            {
                JToken fieldSection = objectSection.SelectToken(field.Name);
                if (fieldSection != null)
                {
                    object value = field.GetValue(obj);
                    
                    // Types are compared by FullName rather than by Type identity.
                    if (field.FieldType.FullName == typeof(ZVector3).FullName)
                    {
                        JObject valueObj = objectSection.Value<JObject>(field.Name);
                        value = new ZVector3
                        {
                            x = valueObj.Value<int>("x"),
                            y = valueObj.Value<int>("y"),
                            z = valueObj.Value<int>("z"),
                        };
                    }
                    else if (field.FieldType.FullName == typeof(ZGameplayId).FullName)
                    {
                        // Skipping SetValue leaves ids as generated by the constructors, so ids in
                        // the JSON never reach cells or objects.
                        continue;
                    }
                    else if (field.FieldType.IsEnum)
                    {
                        value = objectSection.Value<int>(field.Name);
                    }
                    else
                    {
                        value = objectSection.SelectToken(field.Name)
                            .ToObject(field.FieldType);
                    }

                    field.SetValue(obj, value);
                }
            }
        }
        
        #endregion
        
        #region Nested
        
        /// <summary>
        /// Integer codes stored under "type" in cell entries, each with a case in
        /// ParseCellSettings. The JSON holds these numbers, so changing one changes how existing
        /// room data is read.
        /// </summary>
        enum ZCellType
        {
            Floor           = 0             ,
            Grill           = 1             ,
            Wall            = 2             ,
            Gate            = 3             ,
            Start           = 4             ,
            TowerSmall      = 5             ,
            TowerBig        = 6             ,
            TowerFire       = 7             ,
            Hole            = 8             ,
        }
        
        /// <summary>
        /// Integer codes stored under "type" in object entries, each with a case in
        /// AddObjectSettings. The blank-line groups carry no meaning, but every number must keep
        /// matching the room data.
        /// </summary>
        enum ZObjectType
        {
            FountainSmall   = 0             ,
            FountainLion    = 1             ,
            FountainFire    = 2             ,
            
            Bush            = 3             ,
            Box             = 4             ,
            Monument        = 5             ,
            
            Chest           = 6             ,
            Vase            = 7             ,
            
            
            Fire            = 8             ,
            Thorns          = 9             ,
            Canon           = 10            ,
            Fireball        = 11            ,
            
            Slime           = 12            ,
            Ork             = 13            ,
            Vader           = 14            ,
            PoisonSlime     = 15            ,
            Octopus         = 16            ,

            Flag            = 17            ,
            TableBook       = 18            ,
            Candle          = 19            ,
            SkullCage       = 20            ,
            Barrel          = 21            ,
            Plant           = 22            ,
            Cage            = 23            ,
            Chair           = 24            ,
            RackArms        = 25            ,
            Sewage          = 26            ,
            Table           = 27            ,

            Wall            = 28            ,
            Brain           = 29            ,
            Bulb            = 30            ,
            Flycatcher      = 31            ,
            Pipe            = 32            ,
            BrokenPipe      = 33            ,
        };
        
        #endregion
    }
}
