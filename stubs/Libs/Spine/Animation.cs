// Stands in for Spine's Animation: a named animation of a skeleton.
namespace Spine
{
    public class Animation
    {
        public string name;

        internal Animation(string name)
        {
            this.name = name;
        }
    }
}
