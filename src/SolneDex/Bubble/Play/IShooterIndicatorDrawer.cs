/*
 * Drawing contract for the shooter indicator: refresh from it, start, stop, tint.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public interface IShooterIndicatorDrawer
    {
        void OnRefresh(ShooterIndicator shooterIndicator);
        void StartDraw();
        void StopDraw();
        void SetColor(Color color);
    }
}
