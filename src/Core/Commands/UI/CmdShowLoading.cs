using System;
using Sample.COMMAND.UI;

namespace Core.Commands.UI
{
    /// <summary>
    /// Shows the loading view with a text until Undo, or until the fail condition turns true.
    /// </summary>
    public class CmdShowLoading : Command
    {
        private readonly string _text;
        private readonly Func<bool> _failCondition;
        private CmdWait _watch;

        private CmdShowLoading(string text, Func<bool> failCondition)
        {
            _text = text;
            _failCondition = failCondition;
        }

        public static CmdShowLoading Get(string text, Func<bool> failCondition)
        {
            return new CmdShowLoading(text, failCondition);
        }

        public override void Execute()
        {
            LoadingViewModel.Instance.Show(_text);
            // Checks the fail condition every frame for as long as the view is shown.
            _watch = CmdWait.Get(float.MaxValue, null, null, Undo, _failCondition);
            _watch.Execute();
        }

        public override void Undo()
        {
            LoadingViewModel.Instance.Hide();
            if (_watch != null)
            {
                UnityEngine.Object.Destroy(_watch.gameObject);
                _watch = null;
            }
        }
    }
}
