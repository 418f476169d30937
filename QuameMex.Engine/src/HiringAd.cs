/*
 * Describes a job advert for one position at one of three price classes, derives cost and hit rate
 * from the class, and copies position and class to and from a saved-game row.
 */
namespace QuameMex.Engine
{
    public class HiringAd
    {
        public int Cost
        {
            get
            {
                if (Class == AdClass.Low)
                {
                    return 300;
                }
                else if (Class == AdClass.Medium)
                {
                    return 600;
                }
                else if ( Class == AdClass.High)
                {
                    return 900;
                }

                // Reached only for a class value outside the three named ones, such as an
                // unexpected integer cast in by Load.
                return 0;
            }
        }
        public int HitRate
        {
            // Integer division: costs of 300, 600 and 900 give hit rates of 15, 30 and 45.
            get { return this.Cost / 20; }
        }
        public Position Position = Position.Manager;
        public AdClass Class;
        public HiringAd()
        {
        }
        public HiringAd(Position pos, AdClass cls)
        {
            this.Position = pos;
            this.Class = cls;
        }
        public void Save(SavedGame.HiringAdRow dr)
        {
            dr.Position = (int)Position;
            dr.Class = (int)Class;
        }
        public void Load(SavedGame.HiringAdRow dr)
        {
            this.Position = (Position)dr.Position;
            this.Class = (AdClass)dr.Class;
        }
    }
    public enum AdClass
    {
        Low,
        Medium,
        High
    }
    
}
