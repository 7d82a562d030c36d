using System;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Whether the player may shoot: every reason that blocks shooting is a flag, and shooting is
    /// allowed only when none is set.
    /// </summary>
    public class ShootLogic
    {
        [Flags]
        public enum BlockReasonType
        {
            None = 0,
            Start = 1,
            Shooting = 2,
            Lose = 4,
            Win = 8,
            GhostWin = 16,
        }

        public BlockReasonType m_blockReason { get; private set; }

        public bool CanShoot
        {
            get { return m_blockReason == BlockReasonType.None; }
        }

        public void Block(BlockReasonType reason)
        {
            m_blockReason |= reason;
        }

        public void UnBlock(BlockReasonType reason)
        {
            m_blockReason &= ~reason;
        }
    }
}
