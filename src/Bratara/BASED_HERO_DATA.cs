using UnityEngine;

namespace Bratara
{
	/// <summary>
	/// Plain base stats for a hero, with no validation or limits.
	/// </summary>
	public class BASED_HERO_DATA
	{
		public int      HP;         // 체력.
        public int      DEF;        // 방어력.
        public float    SPEED;      // 이동력. 한타일을 1초에 이동하는 비율..
	}
}
