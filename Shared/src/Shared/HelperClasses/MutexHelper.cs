/*
 * Adjusts a mutex's access list when it has no rules, or when its first rule grants full control,
 * by applying a new security object with one rule that lets built-in Administrators synchronize,
 * read permissions and modify. Every error is ignored.
 */
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace ValteMex.Net.ApplicationImprovementProgram
{
	class MutexHelper
	{
		public static void CheckAccessToMutex (Mutex mtx)
		{
			try
			{
				var control = mtx.GetAccessControl();
				var rules = control.GetAccessRules(true, true, typeof(SecurityIdentifier));
				if (rules.Count > 0)
				{
					// Only the first rule returned is examined; any later rules are ignored.
					var firstRule = (MutexAccessRule)rules[0];
					if (firstRule.MutexRights == MutexRights.FullControl)
					{
						SetMutexRights(mtx);                        
					}
				}
				else
				{
					SetMutexRights(mtx);
				}
			}
			catch 
			{
			}
		}

		static void SetMutexRights(Mutex mtx)
		{
			var rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
													 MutexRights.Synchronize | MutexRights.ReadPermissions | MutexRights.Modify,
													 AccessControlType.Allow);

			var sec = new MutexSecurity();
			sec.AddAccessRule(rule);
			mtx.SetAccessControl(sec);
		}
	}
}
