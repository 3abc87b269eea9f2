/*
 * Groups the map tables into one TableSet handled by reflection.
 */
namespace Common
{
	public class MapTables : ES.TableSet<MapTables>
	{
		public ES.Table<Map> map;
		public ES.Table<MapRequiredPlayerLevel> mapRequiredPlayerLevel;
	}
}
