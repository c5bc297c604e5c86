// Stand-in for DevExpress's scheduler printing (DevExpress.Xpf.Scheduler.Reporting in DevExpress.Xpf.Scheduler.v20.2).
using System;
using System.Windows;
using DevExpress.Xpf.Scheduler;
using DevExpress.XtraScheduler;

namespace DevExpress.Xpf.Scheduler.Reporting
{
    public class DXSchedulerControlPrintAdapter : FrameworkElement
    {
        public static readonly DependencyProperty SchedulerControlProperty =
            DependencyProperty.Register("SchedulerControl", typeof(SchedulerControl), typeof(DXSchedulerControlPrintAdapter));

        public SchedulerControl SchedulerControl { get => (SchedulerControl)GetValue(SchedulerControlProperty); set => SetValue(SchedulerControlProperty, value); }
        public TimeInterval TimeInterval { get; set; }
        public DevExpress.XtraScheduler.FirstDayOfWeek FirstDayOfWeek { get; set; }
    }

    public class SchedulerWeekReport { }

    public class SchedulerDailyReport { }

    public class SchedulerPrintingSettings
    {
        public object ReportInstance { get; set; }
        public DXSchedulerControlPrintAdapter SchedulerPrintAdapter { get; set; }
    }

    public class SchedulerReportConfigurator
    {
        /// <summary>
        /// Configure does nothing here; DevExpress applies the settings to the report.
        /// </summary>
        public void Configure(SchedulerPrintingSettings settings) { }
    }
}

namespace DevExpress.XtraScheduler
{
    public enum FirstDayOfWeek
    {
        Monday = 1
    }
}
