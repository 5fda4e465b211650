/*
 * Wraps a car class's integer id, fixed by the constructor.
 */
namespace Game.Documents
{
    public class CarClass
    {
        public int ClassId;

        public CarClass(int classId)
        {
            ClassId = classId;
        }
    }
}
