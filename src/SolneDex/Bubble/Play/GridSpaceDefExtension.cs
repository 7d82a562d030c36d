namespace SolneDex.Bubble.Play
{
    public static class GridSpaceDefExtension
    {
        /// <summary>
        /// The bubble shown by the space; null for no space, or a space without UI (pattern body).
        /// </summary>
        public static BubbleEntity GetBubbleEntity(this GridSpaceDef space)
        {
            if (space == null || space.m_gridSpaceUI == null)
            {
                return null;
            }
            return space.m_gridSpaceUI.m_bubbleEntity;
        }
    }
}
