/*
 * Mirrors an operation's progress on the status bar through IHmfNavigator. Setting
 * IsOperationInProgress, Text or Value rebuilds the message at once, while Minimum and Maximum
 * only take effect at the next such set. Outside an operation the fixed default text is shown.
 */
using System;
using System.Windows;
using Sage.PL.Common.Business.Interfaces.Common;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Properties;
using Lorvomex.Common.Defs;

namespace Sage.PL.Forte.Handel.Core.Module.Services
{
    public class OperationProgressService : IOperationProgressService
    {
        private readonly IHmfNavigator hmfNavigator;
        private const string DefaultStatusBarText = "F1 - Pomoc";

        public bool IsOperationInProgress { get => _IsOperationInProgress; set { _IsOperationInProgress = value; ShowText(); } }
        public string Text { get => _Text; set { _Text = value; ShowText(); } }
        public double Value { get => _Value; set { _Value = value; ShowText(); } }
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;

        public OperationProgressService(IHmfNavigator hmfNavigator)
        {
            this.hmfNavigator = hmfNavigator;
        }

        /// <summary>
        /// Adds 1 to Value and refreshes the message; with Minimum 0 and Maximum 100, twenty calls
        /// show 20.
        /// </summary>
        public void SetProgress()
        {
            Value++;
        }

        public void CloseOnIdle(string txt)
        {
            Value = 0;
            Text = txt;
            // The flag is cleared only once the dispatcher reaches idle priority, and that set
            // then brings back the default text.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                IsOperationInProgress = false;
            }));
        }

        string _Text = string.Empty;
        double _Value;
        bool _IsOperationInProgress;

        private double Range { get => Maximum - Minimum; }

        private void ShowText()
        {
            var msg = (IsOperationInProgress) ? _Text : DefaultStatusBarText;

            if (IsOperationInProgress && Value > Minimum && Range > 0)
            {
                // Value is not offset by Minimum: with Minimum 0, Maximum 200 and Value 50, the
                // result is (50*100)/200 = 25.
                var proc = (int)((Value * 100) / Range);
                msg = $"{msg} {proc}%%={proc}%%";
            }

            // A message equal to the last one sent is not sent to the navigator again.
            if (!string.Equals(msg, _LastMessageOnStatusBar))
                hmfNavigator.ShowMessageOnStatusBar(_LastMessageOnStatusBar = msg);
        }

        string _LastMessageOnStatusBar = string.Empty;
    }
}
