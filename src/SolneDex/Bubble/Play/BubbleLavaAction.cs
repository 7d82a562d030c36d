/*
 * A level-modify action that only reports its class name as ActionName.
 */
using UnityEngine;
namespace SolneDex.Bubble.Play {
    public class BubbleLavaAction : LevelModifyAction {

        public BubbleLavaAction() {

        }

        public override string ActionName { get { return this.GetType().Name; } }

    }
}
