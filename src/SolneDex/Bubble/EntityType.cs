/*
 * Holds the entity kinds and the positions a wall can take.
 */
namespace SolneDex.Bubble
{
    public struct EntityType
    {
        public enum Type
        {
            Wall,
        }

        public enum WallType
        {
            Left,
            Right,
            Top,
        }
    }
}
