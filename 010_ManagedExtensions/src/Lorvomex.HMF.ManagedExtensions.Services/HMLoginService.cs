/*
 * Implements the login service on top of FLoginService and FUsers. When the session matching the
 * run parameters opens, it subscribes to the native logging-on, logging-off, logged-on, logged-off
 * and login-required notifications and re-raises them as its own events. The logging-on and
 * logging-off events let subscribers veto the step. CurrentUser is built lazily from the native
 * current user id and user record and cached under a lock. The cache is cleared on logoff, when
 * the company closes, and in Dispose. Dispose removes the native subscriptions only while the same
 * session is still open and current.
 */
using System;
using Lorvomex.Common.Users;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects;
using Sage.PL.Users.Interfaces.Services;
using Sage.PL.Users.Interfaces.DTO;
using Lorvomex.Common.Application;
using Sage.PL.CMNLibs.Interfaces;
using System.ComponentModel;
using Lorvomex.Common.DAL;
using System.Threading;
using Lorvomex.HMF.ManagedExtensions.Interfaces;

namespace Lorvomex.HMF.ManagedExtensions.Services
{
	public class HMLoginService : ILoginService, IDisposable
	{
		private User currentUser;
		private ICMNLibsRunParams cmnLibsRunParams;
		private readonly ICompanyStateProvider companyStateProvider;

		/// <summary>
		/// Serializes reads and writes that go through the CurrentUser property.
		/// </summary>
		private object lockObj = new object();

		public HMLoginService(ICMNLibsRunParams cmnLibsRunParams, ICompanyStateProvider companyStateProvider)
		{
			this.cmnLibsRunParams = cmnLibsRunParams;
			this.companyStateProvider = companyStateProvider;

		    this.companyStateProvider.CompanyStateChanged += CompanyStateProvider_CompanyStateChanged;
            // The per-session native subscriptions are made later, in the SessionOpened handler,
            // not here.
            FCommonServer.SessionOpened += new EventHandler<SessionArgs>(FCommonServer_SessionOpened);
		}

        void FLoginService_LoginRequiredInt(object sender, EventArgs e)
        {
            // Forwards the native request to LoginRequired subscribers and keeps the original
            // sender.
            if (LoginRequired != null)
            {
                LoginRequired(sender, e);
            }
        }

        void FCommonServer_SessionOpened(object obj, SessionArgs args)
		{
			// Compares against the run parameters' cached session id, so only the session recorded
			// there subscribes to the native events.
			if (cmnLibsRunParams.SessionId == FCommonServer.CurrentSession.SessionId)
			{
				FLoginService.UserLoggingOn += new ResultEventHandler<EventArgs>(FLoginService_UserLoggingOn);
				FLoginService.UserLoggingOff += new ResultEventHandler<EventArgs>(FLoginService_UserLoggingOff);
				FLoginService.UserLoggedOn += new ResultEventHandler<EventArgs>(FLoginService_UserLoggedOn);
				FLoginService.UserLoggedOff += new ResultEventHandler<EventArgs>(FLoginService_UserLoggedOff);
                FLoginService.LoginRequiredInt += new EventHandler<EventArgs>(FLoginService_LoginRequiredInt);
			}
		}

		public void Dispose()
		{
			// Unsubscribing with new delegate instances works because delegate equality compares
			// the target and the method. It is skipped when no session is open or a different
			// session is current.
			if (FCommonServer.CurrentSessionOpened)
			{
				if (cmnLibsRunParams.SessionId == FCommonServer.CurrentSession.SessionId)
				{
					currentUser = null;
					FLoginService.UserLoggingOn -= new ResultEventHandler<EventArgs>(FLoginService_UserLoggingOn);
					FLoginService.UserLoggingOff -= new ResultEventHandler<EventArgs>(FLoginService_UserLoggingOff);
					FLoginService.UserLoggedOn -= new ResultEventHandler<EventArgs>(FLoginService_UserLoggedOn);
					FLoginService.UserLoggedOff -= new ResultEventHandler<EventArgs>(FLoginService_UserLoggedOff);
                    FLoginService.LoginRequiredInt -= new EventHandler<EventArgs>(FLoginService_LoginRequiredInt);
				}
			}
		}

        void CompanyStateProvider_CompanyStateChanged(bool hasCompany, SqlServerType sqlServerType)
        {
            // Dropping the cache makes the next CurrentUser read rebuild the user once a company
            // is available again.
            if (!hasCompany)
                currentUser = null;
        }


		/// <summary>
		/// Converts the .NET veto into the native result. Each handler gets its own args built from
		/// CurrentUser, and the loop stops at the first cancel. For example, with three handlers
		/// where the second cancels, the third never runs and the result carries an exception.
		/// </summary>
		private IResult FLoginService_UserLoggingOn(object obj, EventArgs args)
		{
			IResult result = new CResult("LoginService.FLoginService_UserLoggingOn");

			if (UserLoggingOn == null)
				return result;

			foreach (EventHandler<LoggingCancelEventArgs> handler in UserLoggingOn.GetInvocationList())
			{
				LoggingCancelEventArgs logingArgs = new LoggingCancelEventArgs(CurrentUser);
				handler(this, logingArgs);
				if (logingArgs.Cancel == true)
					return result.Add(new Exception("Logowanie użytkownika zostało zablokowane"));
			}
			return result;
		}

		private IResult FLoginService_UserLoggingOff(object obj, EventArgs args)
		{
			IResult result = new CResult("LoginService.FLoginService_UserLoggingOff");

			if (UserLoggingOff == null)
				return result;

			// Follows the same veto pattern for logging off, using plain CancelEventArgs.
			foreach (EventHandler<CancelEventArgs> handler in UserLoggingOff.GetInvocationList())
			{
				CancelEventArgs logingArgs = new CancelEventArgs();
				handler(this, logingArgs);
				if (logingArgs.Cancel == true)
					return result.Add(new Exception("Wylogowanie użytkownika zostało zablokowane"));
			}
			return result;
		}

		private IResult FLoginService_UserLoggedOn(object sender, EventArgs args)
		{
			IResult result = new CResult("LoginService.FLoginService_UserLoggedOn");

			// Jeżeli leci połączenie i SplashScreen pracuje lub rozwijamy harmonogram zadań w tle to nie obsługujemy eventa UserLoggedOn (gdyż wymaga on danych z bazy).
			if (FDatabase.Processing || Thread.CurrentThread.IsBackground) return result;

			// Reached only on a foreground thread while no database processing is running.
			if (UserLoggedOn != null)
				UserLoggedOn(this, new EventArgs());
			return result;
		}

		private IResult FLoginService_UserLoggedOff(object obj, EventArgs args)
		{
			IResult result = new CResult("LoginService.FLoginService_UserLoggedOff");

			// The cache is cleared before the early-return check, so even skipped logoffs drop the
			// cached user.
			CurrentUser = null;

			// Jeżeli leci połączenie i SplashScreen pracuje lub rozwijamy harmonogram zadań w tle to nie obsługujemy eventa UserLoggedOff (gdyż wymaga on danych z bazy).
			if (FDatabase.Processing || Thread.CurrentThread.IsBackground) return result;

			if (UserLoggedOff != null)
				UserLoggedOff(this, new EventArgs());
			return result;
		}

		#region ILoginService Members

		public void AuthenticateUser()
		{
			// No need for this as autorization is done on Loginform not after.
		}

		public void AuthenticateUser(string login, bool integrated, string password)
		{
			// No need for this as autorization is done on Loginform not after.
		}

		/// <summary>
		/// Returns null when no session is open, the application has not fully started, the native
		/// user id is empty, or no user record is found. Otherwise it returns a new User built from
		/// the cached one.
		/// </summary>
		public User CurrentUser
		{
			get
			{
				lock (lockObj)
				{
					if (!FCommonServer.CurrentSessionOpened)
						return null;
					if (FApplication.State != ApplicationState.Started)
						return null;

					// Built on the first successful read. Standard authentication maps to U and
					// any other mode to W. The name fields are set to empty strings, and Id comes
					// from the identifier's IntId.
					if (currentUser == null)
					{
						IIdentifier userId;
						SCTUtility.Verify(FLoginService.GetCurrentUserIdWithoutLogon(out userId));
						if (CIdentifier.IsNullOrEmpty(userId))
							return null;

						IUser user = null;
						SCTUtility.Verify(FUsers.GetUser(userId, out user));
						if (user == null)
							return null;

						currentUser = new User()
						{
							ActiveFrom = user.ActiveFrom,
							ActiveTo = user.ActiveTo,
							Authentication = user.Authentication == UserAuthenticationMode.Standard ? AuthenticationMode.U : AuthenticationMode.W,
							Description = user.Description,
							FirstName = string.Empty,
							Hidden = user.Hidden,
							Id = user.Id.IntId,
							Login = user.LoginName,
							Password = user.Password,
							SecondName = string.Empty,
							Surname = string.Empty,
							UserType = user.UserType
						};
						return new User(currentUser);
					}
					return new User(currentUser);
				}
			}
            // Private and takes the same lock as the getter; the logoff handler uses it to clear
            // the cache.
            private set 
            {
                lock (lockObj)
                {
                    currentUser = value;
                }
            }
		}

		/// <summary>
		/// A plain settable flag that nothing in this class reads.
		/// </summary>
		public bool IsIntegratedLoginPossible
		{
			get;
			set;
		}


		public void ResetAuthenticatedUser()
		{
			// Nothing to reset.
		}

		#endregion

		#region ILoginService Members


		/// <summary>
		/// Raised from the native handlers above; UserLoggingOn and UserLoggingOff subscribers can
		/// cancel.
		/// </summary>
		public event EventHandler<LoggingCancelEventArgs> UserLoggingOn;

		public event EventHandler<CancelEventArgs> UserLoggingOff;

		public event EventHandler<EventArgs> UserLoggedOn;

		public event EventHandler<EventArgs> UserLoggedOff;

        public event EventHandler<EventArgs> LoginRequired;

		#endregion


	}
}
