/*
 * Plain data holder for an achievement id, its progress value and a completion flag.
 */
namespace Bratara
{
    public class BasedAchieveData
    {
        public string ACHIEVEMENT_ID;
        public double PROGRESS;
        public bool COMPLETE;
    }
}
