using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public interface IShooterIndicatorDrawer
    {
        bool m_isDraw { get; }
        void OnRefresh(ShooterIndicator shooterIndicator);
        void StartDraw();
        void StopDraw();
        void SetColor(Color color);
    }
}
