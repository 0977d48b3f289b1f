using System;
using System.Collections.Generic;
using JalriNor.Model;

namespace JalriNor
{
    /// <summary>
    /// A* search on a width by height grid. Every step costs 1 and may go to any of the eight
    /// neighbours that isPassable(from, to) allows.
    /// </summary>
    public static class ZAStarAux
    {
        private static readonly ZIndex[] _neighbours =
        {
            new ZIndex(-1, 0), new ZIndex(1, 0), new ZIndex(0, -1), new ZIndex(0, 1),
            new ZIndex(-1, -1), new ZIndex(1, -1), new ZIndex(-1, 1), new ZIndex(1, 1)
        };

        /// <summary>
        /// Returns the path from start to finish, both included, or an empty array when finish
        /// cannot be reached or either end is outside the grid.
        /// </summary>
        public static ZIndex[] TryFindPathByMatrix(ZIndex start, ZIndex finish, int width, int height, Func<ZIndex, ZIndex, bool> isPassable)
        {
            if (!IsInside(start, width, height) || !IsInside(finish, width, height))
            {
                return new ZIndex[0];
            }

            var cameFrom = new Dictionary<ZIndex, ZIndex>();
            var cost = new Dictionary<ZIndex, int> { { start, 0 } };
            var closed = new HashSet<ZIndex>();
            var open = new List<ZIndex> { start };

            while (open.Count > 0)
            {
                // The open node with the lowest cost plus estimate; on a tie the first found.
                int bestIt = 0;
                for (int it = 1; it < open.Count; it++)
                {
                    if (cost[open[it]] + Estimate(open[it], finish) < cost[open[bestIt]] + Estimate(open[bestIt], finish))
                    {
                        bestIt = it;
                    }
                }

                ZIndex current = open[bestIt];
                if (current.Equals(finish))
                {
                    return BuildPath(cameFrom, start, finish);
                }

                open.RemoveAt(bestIt);
                closed.Add(current);

                foreach (var offset in _neighbours)
                {
                    var next = new ZIndex(current.x + offset.x, current.y + offset.y);
                    if (!IsInside(next, width, height) || closed.Contains(next) || !isPassable(current, next))
                    {
                        continue;
                    }

                    int nextCost = cost[current] + 1;
                    if (!cost.ContainsKey(next) || nextCost < cost[next])
                    {
                        cost[next] = nextCost;
                        cameFrom[next] = current;
                        if (!open.Contains(next))
                        {
                            open.Add(next);
                        }
                    }
                }
            }

            return new ZIndex[0];
        }

        private static bool IsInside(ZIndex index, int width, int height)
        {
            return index.x >= 0 && index.y >= 0 && index.x < width && index.y < height;
        }

        /// <summary>
        /// Steps needed with diagonal moves allowed, which never overestimates.
        /// </summary>
        private static int Estimate(ZIndex from, ZIndex to)
        {
            return Math.Max(Math.Abs(from.x - to.x), Math.Abs(from.y - to.y));
        }

        private static ZIndex[] BuildPath(Dictionary<ZIndex, ZIndex> cameFrom, ZIndex start, ZIndex finish)
        {
            var path = new List<ZIndex> { finish };
            var current = finish;
            while (!current.Equals(start))
            {
                current = cameFrom[current];
                path.Add(current);
            }

            path.Reverse();
            return path.ToArray();
        }
    }
}
