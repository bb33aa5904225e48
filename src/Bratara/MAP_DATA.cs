/*
 * A map is a list of grid cells, each with a row, a column and a numeric type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bratara
{
    public sealed class GRID_DATA
    {
        public int ROW;      // 행
        public int COL;      // 열
        public int TYPE;
    }

    public sealed class MAP_DATA
    {
        public List<GRID_DATA>      GRIDS   = null;
    }
}
