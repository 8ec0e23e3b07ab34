/*
 * Base for commands that run as components and can use coroutines.
 */
using UnityEngine;

namespace Core.Commands {

    public abstract class MonoCommand : MonoBehaviour, ICommand {

        public abstract void Execute();

        public abstract void Undo();
    }
}
