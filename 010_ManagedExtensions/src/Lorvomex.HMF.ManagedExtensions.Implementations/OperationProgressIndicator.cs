/*
 * Exposes a text and an in-progress flag over the status progress item that the provider returns,
 * looking the item up again on every access instead of keeping it. When no progress item exists,
 * reading the flag gives false and both setters do nothing.
 */
using Lorvomex.HMF.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    public class OperationProgressIndicator: IOperationProgressIndicator
    {        
        private IProgressItemProvider _progressItemProvider;

        /// <summary>
        /// Holds the last text that reached a progress item; it stays unchanged when no item was
        /// found.
        /// </summary>
        private string _text;

        public string Text
        {
            get => _text;
            set
            {
                var progressItem = _progressItemProvider.GetProgressItem();
                if (progressItem == null)
                {
                    return;
                }
                // Passes the item's current Value back, so only the text changes and the progress
                // position stays where it was.
                progressItem.SetProgress(progressItem.Value, value);
                _text = value;
            }
        }

        public bool IsOperationInProgress
        {
            get
            {
                var progressItem = _progressItemProvider.GetProgressItem();
                return progressItem != null && progressItem.IsVisible;
            }
            set
            {
                var progressItem = _progressItemProvider.GetProgressItem();
                if (progressItem != null)
                {
                    progressItem.IsVisible = value;
                }
            }
        }
                
        public OperationProgressIndicator(IProgressItemProvider progressItemProvider)
        {
            _progressItemProvider = progressItemProvider;
        }                
    }
}
