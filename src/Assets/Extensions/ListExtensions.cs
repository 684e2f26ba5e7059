using System.Collections.Generic;

namespace Assets.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// The entries in their order, joined by commas: {1, 2} gives "1,2", an empty list "".
        /// EleLogic.GetTowerType compares a sorted element list with each tower's list this way.
        /// </summary>
        public static string ReturnString(this List<int> list)
        {
            return string.Join(",", list);
        }
    }
}
