/*
 * Downloads, verifies and installs update packages and plug-in updates, works out which packages
 * apply to this system, and reports weighted progress for derived operations. Detection goes
 * through GetPdkUpdatesWithCaching or GetIsvUpdatesWithCaching, which reuse the applicability
 * cache or rebuild it from a fresh inventory. Download then fetches and checks each package and
 * turns it into a download result. Apply takes those results, sets aside failed, unresolved and
 * self-update packages, and passes the rest to Install and InstallPluginUpdates in a fixed order.
 * Install runs each package's executable with switches chosen by package kind and maps its exit
 * code to an apply result. Progress is shared instance state: EnterStage, UpdateStage and
 * ExitStage walk forward through the derived class's StagesToPerform, while _currentPackage and
 * _totalPackage drive per-item install progress.
 */
using Torritix.Obviria.FrameworkCore.ApplicationModel;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Logger;
using Torritix.Obviria.Update.Custom;
using Torritix.Obviria.Update.Operations.Domain;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common;
using Torritix.Obviria.Update.Operations.Domain.Models;
using Torritix.Obviria.Update.Plugin;
using Torritix.Obviria.Verification;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.Execution;
using Torritix.Obviria.ServiceShell.Notifications;
using Torritix.Obviria.ServiceShell.Proxy;
using Torritix.Obviria.Scheduler;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer.UpdateObjects;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.Transfer;
using Torritix.Obviria.UpdateTelemetry.Platinum;
using Torritix.Obviria.UserSettings.Configuration;
using Torritix.Obviria.UserSettings.Configuration.Constants;

namespace Torritix.Obviria.Update.Operations
{
	/// <summary>
	/// Base for update operations built on Operation. Derived classes supply StagesToPerform, and
	/// the protected methods here cover detection, download, install and scheduling. They share the
	/// progress fields below, so one instance tracks one run's progress from its first EnterStage
	/// to ReportOperationComplete.
	/// </summary>
	internal abstract class UpdateOperation : Operation
	{
		/// <summary>
		/// Application name taken from the ApplicationInfo at construction. Inventory, ISV mapping
		/// and index catalog calls use it, while logging and most other calls use the base
		/// ApplicationName.
		/// </summary>
		private readonly string _appName;
		/// <summary>
		/// Proxy stored as the constructor received it and passed to the download, inventory and
		/// applicability calls made through this class.
		/// </summary>
		private readonly ProxyInfo _proxy;
		/// <summary>
		/// Install order given to leaf dependency packages in GetDependencyUpdatesToInstall, and
		/// the first order value that Apply installs from. The parents of a leaf are numbered from
		/// 1 upward, apart from this value.
		/// </summary>
		private int _leafNodeCounter;
		/// <summary>
		/// Denominator for per-package install progress. Apply sets it to the number of installable
		/// packages, but only when that number is above zero, so an empty run keeps the earlier
		/// value.
		/// </summary>
		private int _totalPackage;
		/// <summary>
		/// Position in StagesToPerform of the stage entered last. EnterStage only moves it forward,
		/// so stages must be entered in the array's order.
		/// </summary>
		private int _currentStageIndex;
		/// <summary>
		/// Sum of the weights of the stages before the current one after EnterStage, or up to and
		/// including it after ExitStage. UpdateStage adds the current stage's partial weight on top
		/// of this.
		/// </summary>
		private int _completedStageWeights;
		/// <summary>
		/// Seconds from now at which a reboot is scheduled when no one is signed in at a console.
		/// </summary>
		private const int IMMEDIATE_REBOOT_INTERVAL = 30;
		/// <summary>
		/// Module identifier looked up in each package's SharedModules. A package that lists it is
		/// handled as a self-update package in Apply.
		/// </summary>
		private const string TorritixCoreComponentID = "107714";

		/// <summary>
		/// Pairs a progress stage with its relative weight. Weights only count in relation to their
		/// sum, so 20/30/50 and 2/3/5 give the same progress.
		/// </summary>
		protected class StageWeight
		{
			public StageWeight(ProgressStage stage, int weight)
			{
				Stage = stage;
				Weight = weight;
			}
			public ProgressStage Stage { get; private set; }

			public int Weight { get; private set; }
		}

		/// <summary>
		/// Ordered stages, with weights, that the derived operation runs. EnterStage searches
		/// forward through this array, so a stage entered out of order is passed over and earlier
		/// stages cannot be returned to.
		/// </summary>
		protected abstract StageWeight[] StagesToPerform {
			get;
		}
		/// <summary>
		/// Set by Apply after self-update packages were installed on the spot, marking that a
		/// reboot must follow. It is protected so derived operations can read it.
		/// </summary>
		protected bool _selfUpdateReboot;

		/// <summary>
		/// Counts the three results that mean the package was applied as installed: Succeeded,
		/// RequiresReboot and RebootingSystem. Install uses this to decide whether to run the
		/// installer again with other switches.
		/// </summary>
		protected bool IsPackageInstalled(ApplyResultCode resultCode)
		{
			switch (resultCode)
			{

				case ApplyResultCode.Succeeded:
				case ApplyResultCode.RequiresReboot:
					return true;
			}

			return resultCode == ApplyResultCode.RebootingSystem;
		}

		/// <summary>
		/// Decides whether a failed run rejected its command-line switches, which makes Install try
		/// again with fewer switches. A 3.x package with exit code 10 or 11 returns true at once
		/// without reading the log. In every other case the package's log file is read and
		/// searched, ignoring case, for three phrases that signal a bad argument. An empty or
		/// unreadable log returns false.
		/// </summary>
		public bool IsDupArgumentError(TorritixUpdatePackageInfo package, int exitCode)
		{
			//DUP return codes for argument error are 10 and 11
			if (package.Is3XDup())
			{
				if (exitCode == 10 || exitCode == 11)
				{
					return true;
				}
			}

			// ReadLogFile returns an empty string when the path is missing or every read attempt
			// failed, which ends in the false branch below.
			var dupStdOut = ReadLogFile(package);

			//verify DUP stdout is not empty
			if (String.IsNullOrEmpty(dupStdOut))
			{
				return false;
			}

			// Records the full log text as a diagnostic activity with Status Failed and Reboot No.
			// Install calls this method only after a run whose result was not an installed one.
			Logger.ActivityDiagnostic(ApplicationName, dupStdOut, new LogPropertyDictionary
				{
					{"Type", "Install"},
					{"Process", "DUP"},
					{"ReleaseID", package.ReleaseId},
					{"Name", package.Name},
					{"VendorVersion", package.VendorVersion},
					{"Criticality", package.Criticality},
					{"Date", package.ReleaseDate},
					{"UpdateType", package.ComponentType},
					{"Category", package.Category.ToString()},
					{"Reboot", RebootRequiredEnum.No},
					{"ExitCode", exitCode},
					{"Status", InstallStatusEnum.Failed}
				});

			//This one should catch most if not all DUPs.
			Regex conversionError = new Regex("error converting following parameter", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			 // The first of the three phrases found returns true. Their order changes only how
			 // many searches run, not the answer.
			 var conversionErrorMatch = conversionError.Match(dupStdOut);
			 if (conversionErrorMatch.Success)
			 {
				 return true;
			 }

			Regex invalidOption = new Regex("invalid option", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			var invalidOptionMatch = invalidOption.Match(dupStdOut);
			if (invalidOptionMatch.Success)
			{
				return true;
			}

			Regex invalidParam = new Regex("invalid param", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			var invalidParamMatch = invalidParam.Match(dupStdOut);
			if (invalidParamMatch.Success)
			{
				return true;
			}
			

			return false;
		}

		/// <summary>
		/// Maps an installer exit code to an apply result: 0 is Succeeded, 2 is RequiresReboot, 6
		/// is RebootingSystem, and 9 is RequiresReboot only for 3.x packages. Any other code is
		/// Failed, so a legacy package returning 9 counts as Failed, while a 3.x package returning
		/// 9 needs a reboot.
		/// </summary>
		private ApplyResultCode GetApplyResultCode(TorritixUpdatePackageInfo package, int exitCode)
		{
			//VIP 78437 - Packages with exit code 2 reboot required in 1.x & 3.x flows
			if (exitCode == 0)
			{
				return ApplyResultCode.Succeeded;
			}
			else if ((exitCode == 2) || (package.Is3XDup() && exitCode == 9))
			{
				return ApplyResultCode.RequiresReboot;
			}
			else if (exitCode == 6)
			{
				return ApplyResultCode.RebootingSystem;
			}
			return ApplyResultCode.Failed;
		}

		/// <summary>
		/// Wraps the mapped result code together with the package, so callers get both in one
		/// value.
		/// </summary>
		private UpdateComponentApplyResult GetUpdateComponentApplyResult(TorritixUpdatePackageInfo package, int exitCode)
		{
			return new UpdateComponentApplyResult(GetApplyResultCode(package, exitCode), package);
		}

		/// <summary>
		/// Logs one install outcome twice: as a plain info or warning line, and as an activity
		/// entry whose Reboot and Status values follow the result code. Any result other than the
		/// three installed ones is logged as Failed with no reboot.
		/// </summary>
		private void LogExecutionStatus(string applicationName, TorritixUpdatePackageInfo package, int exitCode)
		{
			var result = GetApplyResultCode(package, exitCode);
			var status = InstallStatusEnum.Success;
			var reboot = RebootRequiredEnum.No;
			switch (result)
			{
				case ApplyResultCode.Succeeded:
					Logger.Info(string.Format("Install successful: '{0}' [{1}]", package.Name, package.ReleaseId));
					reboot = RebootRequiredEnum.No;
					status = InstallStatusEnum.Success;
					break;

				case ApplyResultCode.RequiresReboot:
					Logger.Info(string.Format("Install requires reboot: '{0}' [{1}]", package.Name, package.ReleaseId));
					reboot = RebootRequiredEnum.Yes;
					status = InstallStatusEnum.Success;
					break;

				case ApplyResultCode.RebootingSystem:
					Logger.Info(string.Format("Install is rebooting: '{0}' [{1}]", package.Name, package.ReleaseId));
					reboot = RebootRequiredEnum.Yes;
					status = InstallStatusEnum.Success;
					break;

				default:
					Logger.Warn(string.Format("Install failed: '{0}' [{1}] (exit code = {2})", package.Name, package.ReleaseId, exitCode));
					reboot = RebootRequiredEnum.No;
					status = InstallStatusEnum.Failed;
					break;
			}

			LogPropertyDictionary logDetails = new LogPropertyDictionary
				                  {
					                  {"Type", "Install"},
					                  {"Process", "DUP"},
					                  {"ReleaseID", package.ReleaseId},
					                  {"Name", package.Name},
					                  {"VendorVersion", package.VendorVersion},
					                  {"Criticality", package.Criticality},
					                  {"Date", package.ReleaseDate},
					                  {"UpdateType", package.ComponentType},
					                  {"Category", package.Category.ToString()},
					                  {"Reboot", reboot},
					                  {"ExitCode", exitCode},
					                  {"Status", status}
				                  };
			// The activity title carries the release id and component type, and the details
			// dictionary carries the rest.
			Logger.ActivityNormal(applicationName,
				                     string.Format("Install Update: {0} ({1})", package.ReleaseId,
				                                   package.ComponentType), logDetails);
			
		}


		/// <summary>
		/// Reads the package's installer log, trying up to five times because the installer may
		/// still hold the file locked. The first attempt reads at once, and each later attempt
		/// first waits a random 500 to 999 ms. Returns an empty string when the path is blank, the
		/// file is missing, or all five reads throw.
		/// </summary>
		private string ReadLogFile(TorritixUpdatePackageInfo package)
		{
			var returnData = string.Empty;
			
			//get path of log file
			var filePath = package.DefaultLogPath();

			//validate filePath is not empty and the file exists
			if (!string.IsNullOrWhiteSpace(filePath) && (File.Exists(filePath)))
			{
				var maxAttempts = 5;
				for (int currentAttempt = 1; currentAttempt <= maxAttempts; currentAttempt++) //<= to run the loop 1st time
				{
					Logger.Info(string.Format("Reading log file attempt:{0} [{1}]", currentAttempt, filePath));
					
					try
					{
						if (currentAttempt > 1)
						{
							//wait a random delay between 500 msec -1000 msec to handle the DUP file lock
							System.Threading.Thread.Sleep(new Random().Next(500, 1000));
						}
						// A successful read leaves the loop through the break below. A throw logs
						// the error and moves on to the next attempt, leaving returnData empty.
						returnData = File.ReadAllText(filePath);
					}
					catch (Exception e)
					{
						Logger.Error(string.Format("Error reading log file [{0}]", filePath));
						Logger.Debug(string.Format("{0}", e.StackTrace));
						continue;
					}
					break;					
				}

			}
			else
			{
				Logger.Error(string.Format("Invalid log file path [{0}]", filePath));
			}

			return returnData;
		}

		/// <summary>
		/// Turns download results into apply results and installs what can be installed. Failed
		/// downloads, packages missing a dependency and self-update packages are set aside first.
		/// The rest go to plug-in install, then to independent non-BIOS packages, then to
		/// dependency chains by install order, then to BIOS packages. Packages left uninstalled are
		/// marked WaitingForReboot or PendingSelfUpdate and stored as pending. Plug-in packages get
		/// results only from InstallPluginUpdates.
		/// </summary>
		protected UpdatesApplyResult Apply(List<UpdateComponentDownloadResult> downloadResult, CancellationToken cancellationToken, PluginManager globalPluginManager = null)
		{
			// Create apply response
			var applyResults = new List<UpdateComponentApplyResult>();

			// Each failed download is reported and given an apply result without running anything.
			var failedDownloads = downloadResult.Where(results => results.Code != DownloadResultCode.Succeeded)
				                       .ToList();
			if(failedDownloads.Any())
			{
				var message = string.Format("Package [{0}] failed to download'",failedDownloads.Count);
				Logger.Info(message);
				Logger.ActivityNormal(ApplicationName, message);
			}
			foreach (var result in failedDownloads)
			{
				Logger.Info(string.Format("Package '{0}' not downloaded, skipping apply", result.UpdateComponent.Name));
                Logger.ActivityNormal(ApplicationName, string.Format("Package '{0}' not downloaded, skipping apply", result.UpdateComponent.Name));
                var applyResultCode = ApplyResultCode.FileNotFound;
				// Download codes map to apply codes one to one. Any code not listed, such as a
				// plain Failed, becomes Failed.
				switch (result.Code)
				{
					//Adding apply result codes for download failure cases, 110 series respectively
					case DownloadResultCode.InvalidDigitalSignature:
						applyResultCode = ApplyResultCode.InvalidDigitalSignature;
						break;
					case DownloadResultCode.InvalidChecksum:
						applyResultCode = ApplyResultCode.InvalidChecksum;
						break;
					case DownloadResultCode.FileNotFound:
						applyResultCode = ApplyResultCode.FileNotFound;
						break;
					default:
						applyResultCode = ApplyResultCode.Failed;
						break;
				}
				applyResults.Add(new UpdateComponentApplyResult(applyResultCode, result.UpdateComponent));
			}

			// From here on, packages holds the successfully downloaded packages that are still
			// candidates for installation. Later steps remove entries from it.
			var packages = downloadResult.Where(results => results.Code == DownloadResultCode.Succeeded)
				                             .Select(package => package.UpdateComponent)
				                             .ToList();
			// A package is missing a dependency when any identifier in its Requires list matches
			// no downloaded package. Example: A requires X and Y, but only X downloaded, so A gets
			// MissingDependency and is removed. Every package is checked against the list before
			// anything is removed. So if B requires A and A is missing X, B still passes this
			// check.
			var packagesWithDependencies = packages.Where(package => package.Dependencies != null)
				                               .ToList();
			//Package dependency validation
			var packageWithMissingDependency = new List<TorritixUpdatePackageInfo>();
			packagesWithDependencies.ForEach(currentPackage =>
				{
					bool isMissingDependency = false;
					currentPackage.Dependencies?.Requires.ForEach(dependency =>
						{
							if (!packages.Where(package => package.Identifier.Equals(dependency))
							            .Any())
							{
								isMissingDependency = true;
							}
						});

					if (isMissingDependency)
					{
						applyResults.Add(new UpdateComponentApplyResult(ApplyResultCode.MissingDependency,
						                                                currentPackage));
						packageWithMissingDependency.Add(currentPackage);
					}
				});
			if (packageWithMissingDependency.Any())
			{
				packageWithMissingDependency.ForEach(packageToRemove =>
					{
						packages.Remove(packages.Find(package => package.Equals(packageToRemove)));
						Logger.Info($"Missing dependent package(s), skipping installation: {packageToRemove.ReleaseId}, {packageToRemove.Name}, {packageToRemove.VendorVersion}");
					});
			}

			// remove self update package
			var selfUpdatePackages = packages.Where(package => package.SharedModules != null)
				                                .Where(package => package.SharedModules.Contains(TorritixCoreComponentID))
				                                .ToList();
			// Self-update packages are taken out of packages so the ordered install below does not
			// run them. They are installed right here only when the scheduler's
			// SelfUpdateTriggered flag is set. Otherwise they stay in selfUpdatePackages and are
			// recorded as pending at the end.
			if (selfUpdatePackages.Any())
			{
				string message = string.Format("Found [{0}] self update package'",selfUpdatePackages.Count);
				Logger.Info(message);
                Logger.ActivityNormal(ApplicationName, message);

				//Remove self update package from the installable list
				selfUpdatePackages.ForEach(packageToRemove =>
					{
						packages.Remove(packages.Find(package => package.Equals(packageToRemove)));
					});

				//Install self update package immediately
				if (ServiceCfg.UpdateScheduler.SelfUpdateTriggered)
				{
					//Handle more than one package 
					var packageProcessed = new List<TorritixUpdatePackageInfo>();
					// Each self-update package is installed on its own. Before it runs, the
					// pending list is reset and refilled with the self-update packages not yet
					// processed plus all remaining packages. This way, while it runs, the pending
					// list holds everything still to be installed.
					selfUpdatePackages.ForEach(selfUpdatePackage =>
					{
						message = string.Format("Installing '{0}' self update package'", selfUpdatePackage.Name);
						Logger.Info(message);
						Logger.ActivityNormal(ApplicationName, message);

						ServiceCfg.PendingUpdates.PendingInstallPackages = string.Empty;

						//update the processed list
						packageProcessed.Add(selfUpdatePackage);

						// Example: with self-update packages S1 and S2, installing S1 records S2
						// plus the remaining packages as pending, and installing S2 records only
						// the remaining packages.
						var skippedPackages = selfUpdatePackages.Except(packageProcessed);

						//add the skipped package
						if (skippedPackages.Any())
						{
							Domain.Updates.AddPendingInstallUpdates(ApplicationInfo,
								skippedPackages.ToList());
						}

						//add remaining packages
						if (packages.Any())
						{
							Domain.Updates.AddPendingInstallUpdates(ApplicationInfo,
								packages.ToList());
						}

						//setup install list
						var packageToInstall = new List<TorritixUpdatePackageInfo>();
						packageToInstall.Add(selfUpdatePackage);

						// install the self update package
						var result = Install(packageToInstall, cancellationToken);
						applyResults.AddRange(result);
					});

                    //run once
					ServiceCfg.UpdateScheduler.SelfUpdateTriggered = false;
					// After all self-update packages have run, the trigger and the pending list
					// are cleared. Every entry in selfUpdatePackages has non-null SharedModules,
					// so RemoveAll empties the list. That keeps these packages out of the skipped
					// and pending-self-update handling below.
					ServiceCfg.PendingUpdates.PendingInstallPackages = string.Empty;

					//remove self update packages
					selfUpdatePackages.RemoveAll(package => package.SharedModules != null);

					_selfUpdateReboot = true;
					Logger.Info("Reboot required post self update");
				}
			}
			else
			{
				// With no self-update package, the trigger is cleared whether or not it was set.
				string message = string.Format("Found [0] self update package'");
                Logger.Info(message);
				Logger.ActivityNormal(ApplicationName, message);

                //run once
                ServiceCfg.UpdateScheduler.SelfUpdateTriggered = false;
			}

			//Set to be installable packages count
			if (packages.Any())
			{
				// _totalPackage is the denominator for Install's progress. _currentPackage keeps
				// counting across every Install and plug-in batch in this run.
				_totalPackage = packages.Count;
			}

			// Execute all detected DUPs
			{
                string message = string.Format("Found [{0}] installable package'",_totalPackage);
                Logger.Info(message);
                Logger.ActivityNormal(ApplicationName, message);

				try
				{
					//Handle plug-in updates
					if (globalPluginManager != null)
					{
						// Plug-in packages go only through the plug-in path. Every later filter
						// excludes them by PluginId.
						List<TorritixUpdatePackageInfo> pluginPackages = packages
				                            .Where(update => update.PluginId.HasValue)
				                            .ToList();
						if (pluginPackages.Any())
						{
							List<UpdateComponentApplyResult> results = InstallPluginUpdates(pluginPackages,
							                                                                globalPluginManager,
							                                                                cancellationToken);
							applyResults.AddRange(results);
						}
					}

					// Install non-dependency & non-BIOS packages
					var nonDependentPackages = packages.Where(update => update.HasDependency == false)
						.Where(update => update.IsDependency == false)
						.Where(update => update.Category != Category.Bios)
						.Where(update => update.PluginId.HasValue == false)
						.ToList();

					if (nonDependentPackages.Any())
					{
						// Independent packages are ordered by SortOrder, with ties broken by
						// ReleaseId, so the same set of packages always installs in the same
						// order.
						var sortOrderPackages =
							nonDependentPackages.OrderBy(pkg => pkg.SortOrder)
								.ThenBy(pkg => pkg.ReleaseId).ToList();
						List<UpdateComponentApplyResult> results = Install(sortOrderPackages,
						                                                   cancellationToken);
						applyResults.AddRange(results);
					}
					
					// 9-22-2014 New: Install Non-BIOS dependency update according to installOrder
					Dictionary<TorritixUpdatePackageInfo, int> updateInstallOrder = this.GetDependencyUpdatesToInstall(packages);
					// GetDependencyUpdatesToInstall gives each chained package an install order.
					// Each order value from _leafNodeCounter up to the maximum is installed as one
					// batch, sorted like the independent packages, and values with no package are
					// passed over. Example: with orders A=0, B=1, C=1, D=3 and a start of 0, the
					// batches are A, then B and C, then nothing for 2, then D.
					if (updateInstallOrder != null && updateInstallOrder.Count > 0)
					{
						int maxInstallOrder = updateInstallOrder.Max(order => order.Value);

						for (int installOrder = this._leafNodeCounter; installOrder <= maxInstallOrder; installOrder++)
						{
							var dependentPackagesByInstallOrder = updateInstallOrder
								.Where(installOrderValue => installOrderValue.Value == installOrder)
								.Select(package => package.Key)
								.ToList();
							if (dependentPackagesByInstallOrder.Any())
							{
								var sortOrderPackages =
									dependentPackagesByInstallOrder.OrderBy(pkg => pkg.SortOrder)
										.ThenBy(pkg => pkg.ReleaseId).ToList();
								List<UpdateComponentApplyResult> results = Install(sortOrderPackages,
								                                                   cancellationToken);
								applyResults.AddRange(results);
							}
						}
					}

					// Install BIOS packages
					var biosPackages = packages.Where(update => update.Category == Category.Bios)
						.Where(update => update.PluginId.HasValue == false)
						.ToList();
					// BIOS packages run last, after all the non-BIOS packages in this call.
					if (biosPackages.Any())
					{
						List<UpdateComponentApplyResult> results = Install(biosPackages,
						                                                   cancellationToken);
						applyResults.AddRange(results);
					}

					//Check if any packages were skipped
					var processedPackages = applyResults
				                                     .Select(result => result.UpdateComponent)
				                                     .ToList();
					// A package still without a result, other than self-update and plug-in
					// packages, was held back. It is either a dependency package whose chain needs
					// a reboot or one that no leaf reached. These packages become WaitingForReboot
					// and are stored as pending installs.
					var skippedPackages = packages.Except(processedPackages)
						.Except(selfUpdatePackages)		//exclude self update package
				                              .Where(update => update.PluginId.HasValue == false)
				                              .ToList();
					skippedPackages.ForEach(update =>
						{
							string skippedMessage = string.Format("Pending installation '{0}', will get installed after reboot'", update.Name);
							Logger.Info(skippedMessage);
                            Logger.ActivityNormal(ApplicationName, skippedMessage);
							applyResults.Add(
								new UpdateComponentApplyResult(ApplyResultCode.WaitingForReboot,
								                               update));
						});

					if (skippedPackages.Any())
					{
						//Only non-selfupdate packages that are skipped
						Domain.Updates.AddPendingInstallUpdates(ApplicationInfo, skippedPackages);
					}

					// Self-update packages remain in this list only when they were not installed
					// above. They are stored as pending, reported as PendingSelfUpdate, and the
					// trigger is set again.
					if (selfUpdatePackages.Any())
					{
						Domain.Updates.AddPendingInstallUpdates(ApplicationInfo, selfUpdatePackages);
						selfUpdatePackages.ForEach(update =>
							{
                                string skippedMessage = string.Format("Pending installation '{0}', will get installed in sometime'", update.Name);
                                Logger.Info(skippedMessage);
                                Logger.ActivityNormal(ApplicationName, skippedMessage);
								applyResults.Add(new UpdateComponentApplyResult(ApplyResultCode.PendingSelfUpdate, update));
							});

						// The self update process may be triggered next within the Maintenance window 
						// or on next reboot (if Maintenance window has passed)
						ServiceCfg.UpdateScheduler.SelfUpdateTriggered = true;
					}
				}
				catch (Exception ex)
				{
					// Errors are logged with their stack trace and rethrown, so results gathered
					// so far are not returned.
					Logger.Error(ex.StackTrace);
					throw;
				}

				return new UpdatesApplyResult(applyResults);
			}
		}
		
		/// <summary>
		/// Installs packages one at a time in the given order and returns one result per package. A
		/// package is skipped with its own result code on cancellation, a missing power adapter,
		/// BitLocker with TPM in use, or a failed demo conversion. Otherwise its installer runs,
		/// with retries chosen by package kind. Telemetry start and end events surround each run,
		/// and the file is deleted only after a successful install.
		/// </summary>
		protected List<UpdateComponentApplyResult> Install(List<TorritixUpdatePackageInfo> packages, CancellationToken cancellationToken)
		{
			var results = new List<UpdateComponentApplyResult>();
			foreach (var package in packages)
			{
				// _currentPackage is incremented after use, so the first package of a run shows as
				// item 1 of _totalPackage. The count carries on across calls.
				UpdateStage(_currentPackage++, _totalPackage, package.Name, skipStageProcessing: false);


				// Cancellation is checked per package rather than thrown. The remaining packages
				// each get a Cancelled result so that every package is still reported.
				if (cancellationToken.IsCancellationRequested)
				{
					string message = string.Format("Operation canceled by user. Package '{0}' will not be installed", package.Name);
					Logger.ActivityNormal(ApplicationName, message);
					Logger.Info(message);

					results.Add(new UpdateComponentApplyResult(ApplyResultCode.Cancelled, package));
					continue;
				}

				// Skipped packages get a result, but no telemetry is sent and the downloaded file
				// stays in place.
				if (package.RequiresPowerAdapter() && !LocalSystem.IsPowerAdapterConnected())
				{
					string message = string.Format("Package '{0}' requires an attached power adapter, skipping installation", package.Name);
					Logger.ActivityNormal(ApplicationName, message);
					Logger.Info(message);
					results.Add(new UpdateComponentApplyResult(ApplyResultCode.PowerAdapterRequired, package));
					continue;
				}

				// All three conditions must hold. A package that affects TPM measurements still
				// installs when BitLocker is off or the TPM is not in use.
				if (package.AffectsTpmMeasurements()
					&& LocalSystem.IsBitLockerEnabled()
					&& LocalSystem.IsTrustedPlatformModuleUtilized())
				{
					string message = string.Format("Package '{0}' may lock user out of operating system while BitLocker and Trusted Platform Module are in use, disable before applying this update", package.Name);
					Logger.ActivityNormal(ApplicationName, message);
					Logger.Info(message);
					results.Add(new UpdateComponentApplyResult(ApplyResultCode.BitLockerAndTpmInUse, package));
					continue;
				}

				// In demo or test mode the package is first turned into a demo package. If that
				// fails, it is reported as Failed and its file is removed.
				if (ServiceCfg.DemoMode.IsEnabled || Settings.General.TestMode)
				{
					if (!package.MakeDemoPackage())
					{
						Logger.Warn(string.Format("Install, Failed '{0}' [{1}], error making demo DUP", package.Name, package.File));
						Logger.ActivityNormal(ApplicationName, string.Format("Failed to install '{0}', error making demo DUP", package.Name));
						results.Add(new UpdateComponentApplyResult(ApplyResultCode.Failed, package));
						Domain.Updates.TryDeleteFile(package.File);
						continue;
					}
				}

				// The application's own consent setting wins when it has a value. Only a null
				// falls back to the user-level setting.
				bool telemetryConsent = ApplicationInfo.TelemetryConsent ?? Settings.General.UserConsent;

				var telemetryHoldingDirectory =
					Settings.General.TelemetryHoldingDirectory;

				Logger.Info($"Torritix Improvement Program Participation: {telemetryConsent}");

				var updateProgressProxy = ProxySelector.GetAutoSelectedWebProxy(new Uri("https://telemetry.example"),
					proxyInfo: null);
				// One telemetry sender is created per package, and the using block disposes of it
				// after the completed or failed event is sent.
				using (var telemetryEventing = new PlatinumEventing(ApplicationName, ApplicationVersion, telemetryHoldingDirectory,
										 updateProgressProxy, telemetryConsent))
				{
					telemetryEventing.SendUpdateStartedEvent(
						existingBios: "N/A",
						updateType: package.ComponentType.ToString(),
						releaseId: package.ReleaseId,
						isShared: "N/A");

					Logger.Info(string.Format("Installing '{0}' [{1}]", package.Name, package.File));
					Logger.ActivityNormal(ApplicationName, string.Format("Installing '{0}' [{1}]", package.Name, package.ReleaseId));

					UpdateComponentApplyResult result;
					var exitCode = 0;
					//Identify kind of DUPs and execute according.
					if (package.Category == Category.Bios || package.Category == Category.Firmware)
					{
						//Bios or Firmware DUP
						result = ExecuteBiosFirmwareDup(package, out exitCode, 1);
						if (!IsPackageInstalled(result.Code))
						{
							result = ExecuteBiosFirmwareDup(package, out exitCode, 2);
						}
						if (!IsPackageInstalled(result.Code))
						{
							result = ExecuteBiosFirmwareDup(package, out exitCode, 3);
						}
					}
					else
						if (package.Is3XDup())
					{
						// 3.x DUP
						result = Execute3XDup(package, out exitCode);
						// A 3.x package runs once with its own switches. Only when it fails with
						// an argument error is it run again as a legacy package at attempt 3,
						// which passes /s alone.
						if (!IsPackageInstalled(result.Code) && IsDupArgumentError(package, exitCode))
						{
							result = ExecuteLegacyDup(package, out exitCode, attempt: 3);
						}
					}
					else
					{
						// Legacy DUP. We want to issue above with new switches first and then as last resort issue without switches at all
						result = ExecuteLegacyDup(package, out exitCode, attempt: 1);
						// Legacy packages step down from attempt 1 to attempt 3, each retry
						// passing fewer switches, and only while the failure looks like an
						// argument error. Example: attempt 1 fails with 'invalid option' in the
						// log, so attempt 2 runs /s with the log switch. If that succeeds, attempt
						// 3 is not tried.
						if (!IsPackageInstalled(result.Code) && IsDupArgumentError(package, exitCode))
						{
							result = ExecuteLegacyDup(package, out exitCode, attempt: 2);
						}
						if (!IsPackageInstalled(result.Code) && IsDupArgumentError(package, exitCode))
						{
							result = ExecuteLegacyDup(package, out exitCode, attempt: 3);
						}
					}

					results.Add(result);

					// Only the last attempt's result and exit code are kept and reported.
					if ((result.Code == ApplyResultCode.Succeeded) ||
						(result.Code == ApplyResultCode.RequiresReboot) ||
						(result.Code == ApplyResultCode.RebootingSystem))
					{
						telemetryEventing.SendUpdateCompletedEvent(
							existingBios: "N/A",
							updateType: package.ComponentType.ToString(),
							releaseId: package.ReleaseId,
							isShared: "N/A",
							detectionResult: exitCode.ToString(),
							errorCode: "N/A");

						// For BIOS who's installation succeeded, log historical information for telemetry purpose
						if ((ApplicationInfo.TelemetryConsent == true) && package.ComponentType == ComponentType.Bios)
						{
							// This needs explicit consent: a null TelemetryConsent records no BIOS
							// history, even when the user-level consent used above is true. The
							// check uses ComponentType, not Category.
							ServiceCfg.Eventing.BiosUpdatedInfo = new BiosUpdatedInfo(ApplicationName, ApplicationVersion, package.VendorVersion, package.ReleaseId).ToJsonString();
						}

						// The installer file is removed only after an installed result, so failed
						// packages keep their file.
						Domain.Updates.TryDeleteFile(package.File);
					}
					else
					{
						telemetryEventing.SendUpdateFailedEvent(
							existingBios: "N/A",
							updateType: package.ComponentType.ToString(),
							releaseId: package.ReleaseId,
							isShared: "N/A",
							detectionResult: exitCode.ToString(),
							errorCode: "N/A");
					}
				}
			}

			return results;
		}

		/// <remarks>
		/// Necessary for DUP 3.x because it does not for support ReturnCode and because it always returns 0
		/// </remarks>
		private UpdateComponentApplyResult Execute3XDup(TorritixUpdatePackageInfo package, out int exitCode)
		{
			// Runs a 3.x installer silently with /s /f and writes its log to the package's default
			// log path, quoted so a path with spaces stays one argument. The exit code is read
			// after Start and mapped like the other kinds.
			var path = $"\"{package.DefaultLogPath()}\"";
			var arguments = string.Format("/s  /f /l={0}", path);
			Logger.Info(string.Format("Execute3XDup, arguments: {0}", arguments));

			IExecutionOperation executeProcess = ExecutionFactory.CreateExecution(package.File, arguments, redirectOutput:true, ensureCanonicalization: true);
			executeProcess.Start();

			exitCode = executeProcess.ExitCode;

			LogExecutionStatus(ApplicationName, package, executeProcess.ExitCode);

			return GetUpdateComponentApplyResult(package, executeProcess.ExitCode);
		}

		private UpdateComponentApplyResult ExecuteLegacyDup(TorritixUpdatePackageInfo package, out int exitCode, int attempt)
		{
			// Switches by attempt: attempt 1 is '/s /f /l=log', with /i added for Application
			// packages. Attempt 2 is '/s /l=log', and attempt 3 is '/s ' alone.
			var arguments = "/s ";
			var path = $"\"{package.DefaultLogPath()}\"";

			if (attempt == 1)
			{
				arguments += "/f ";
				if (package.Category == Category.Application)
				{
					arguments += "/i ";
				}
			}
			if (attempt == 1 || attempt == 2)
			{
				arguments += string.Format("/l={0}", path);
			}

			Logger.Info(string.Format("ExecuteLegacyDup (attempt = {0}), arguments: {1}", attempt, arguments));
			IExecutionOperation executeProcess = ExecutionFactory.CreateExecution(package.File, arguments, redirectOutput: true, ensureCanonicalization: true);
			executeProcess.Start();

			exitCode = executeProcess.ExitCode;

			LogExecutionStatus(ApplicationName, package, executeProcess.ExitCode);

			return GetUpdateComponentApplyResult(package, executeProcess.ExitCode);
		}

		private UpdateComponentApplyResult ExecuteBiosFirmwareDup(TorritixUpdatePackageInfo package, out int exitCode, int attempt)
		{
			// Every attempt passes /s /f, attempts 1 and 2 add the log switch, and attempt 3 does
			// not. A BIOS password is added only for BIOS packages, and only when one is set. The
			// logged argument line shows the password masked.
			var arguments = "/s /f ";
			var path = $"\"{package.DefaultLogPath()}\"";
			if (attempt == 1 || attempt == 2)
			{
				arguments += string.Format("/l={0}", path);
			}
			if (package.Category == Category.Bios &&
				!String.IsNullOrEmpty(Settings.General.BIOSPassword))
			{
				Logger.Info(string.Format("ExecuteBiosFirmwareDup (attempt = {0}), arguments: {1} /p=********", attempt, arguments));
				arguments += string.Format(" /p=\"{0}\"", Settings.General.BIOSPassword);
			}
			else
			{
				Logger.Info(string.Format("ExecuteBiosFirmwareDup (attempt = {0}), arguments: {1}", attempt, arguments));
			}

			IExecutionOperation executeProcess = ExecutionFactory.CreateExecution(package.File, arguments, redirectOutput: true, ensureCanonicalization: true);
			executeProcess.Start();

			exitCode = executeProcess.ExitCode;
			
			// In demo mode the real exit code is replaced with 2, which GetApplyResultCode maps to
			// RequiresReboot. Test mode on its own does not do this.
			if (ServiceCfg.DemoMode.IsEnabled)
			{
				Logger.Debug($"Demo Mode: Forcing exit code to 'RequiresReboot' for package of type '{package.Category}'");
				exitCode = 2;
			}

			LogExecutionStatus(ApplicationName, package, exitCode);

			return GetUpdateComponentApplyResult(package, exitCode);
		}

		/// <summary>
		/// 9-22-2014 New requirement:
		/// 1. Any Non-BIOS installation prior to reboot/after reboot will be installed prior to BIOS installation based on the installation order.
		/// 
		/// 9-22-2014 Reviewed algorithm:
		/// 1. For each leaf node (updates are not dependent on by any other update, is a dependency, and updates will not require reboot after installed), we find the install order by traverse up to root (updates does not depend on any other update)
		///     During the traverse stage, if we find the parent update will require reboot to continue (because it is requiring a reboot either before or after install), we ignore the whole tree branch.
		/// 2. At the same time, we remember the max number of install order we found for installation order tracking
		/// </summary>
		/// <param name="updatePackages"></param>
		/// <returns></returns>
		private Dictionary<TorritixUpdatePackageInfo, int> GetDependencyUpdatesToInstall(List<TorritixUpdatePackageInfo> updatePackages)
		{
			// Leaves get _leafNodeCounter as their order. The packages that require them, and the
			// packages that require those, get orders counted from 1 by the walk in
			// GetDependencyUpdatesForCurrentRun.
			if (updatePackages == null) throw new ArgumentNullException("updatePackages", "Invalid update package list");

			Dictionary<TorritixUpdatePackageInfo, int> dependencyInstallOrder = new Dictionary<TorritixUpdatePackageInfo, int>();
			int installOrderCounter = 1;

			//There is no other packages in the list
			if (updatePackages.Count == 0)
			{
				return dependencyInstallOrder;
			}

			//Only update package that do not hold any dependency will list at the first level
			List<TorritixUpdatePackageInfo> leafUpdates = updatePackages.Where(update => update.HasDependency || update.IsDependency)
				                                             .Where(update => update.ComponentType != ComponentType.Bios)
				                                             .ToList().Where(update => update.IsDependency)
				                                             .Where(update => update.HasDependency == false)
				                                             .ToList();

			// The filters above reduce to packages that are a dependency of something, depend on
			// nothing themselves, and are not of BIOS component type. With no such leaf, no
			// package gets an install order, and the non-BIOS chained packages are later reported
			// as WaitingForReboot.
			if (leafUpdates == null || leafUpdates.Count <= 0)
			{
				return dependencyInstallOrder;
			}
			//Process each leaf node
			foreach (TorritixUpdatePackageInfo update in leafUpdates)
			{
				// The counter restarts at 1 for each leaf, so the parents of different leaves can
				// share order numbers and install in the same batch.
				installOrderCounter = 1;
				Dictionary<TorritixUpdatePackageInfo, int> updatesByOneleafNode =
					new Dictionary<TorritixUpdatePackageInfo, int>();
				dependencyInstallOrder.Add(update, this._leafNodeCounter);
				Logger.Debug(string.Format("The update {0} is added for installation, and its install order is {1}",
				                           update.ReleaseId, this._leafNodeCounter));
				// A leaf that itself needs a reboot to continue still gets its order, but none of
				// its parents are walked or ordered.
				if (!update.IsRebootRequiredToContinue)
				{
					GetDependencyUpdatesForCurrentRun(update, updatePackages, ref updatesByOneleafNode, ref installOrderCounter);
					if (updatesByOneleafNode != null && updatesByOneleafNode.Count > 0)
					{
						// A dependent package already added through an earlier leaf, as when two
						// leaves share a parent, keeps the order it was given first.
						dependencyInstallOrder =
							dependencyInstallOrder.Concat(updatesByOneleafNode.Where(updatePkg => !dependencyInstallOrder.ContainsKey(updatePkg.Key)))
							                      .ToDictionary(updatePkg => updatePkg.Key,
							                                    updateInstallOrder => updateInstallOrder.Value);
					}
				}
			}
			return dependencyInstallOrder;
		}

		/// <summary>
		/// Walks upward from node through the packages listed in its RequiredBy. Each parent is
		/// added with the current counter, and the walk recurses from parents that other packages
		/// require in turn. The counter is passed by reference and only grows. Example: leaf L is
		/// required by P1 and P2, and P1 is required by Q. P1 gets 1, the counter moves to 2, Q
		/// gets 2, and then P2 also gets 2.
		/// </summary>
		private void GetDependencyUpdatesForCurrentRun(TorritixUpdatePackageInfo node, List<TorritixUpdatePackageInfo> updatePackages, ref Dictionary<TorritixUpdatePackageInfo, int> updates, ref int counter)
		{
			if (node != null && node.Dependencies != null &&
			    node.Dependencies.RequiredBy != null && node.Dependencies.RequiredBy.Count > 0)
			{
				var parentDependencyPackages = updatePackages.Where(updatePkg => node.Dependencies.RequiredBy.Any(parentDepComponent => parentDepComponent == updatePkg.Identifier))
					                               .ToList();

				if (parentDependencyPackages != null && parentDependencyPackages.Count > 0)
				{
					foreach (var parentDepPackage in parentDependencyPackages)
					{
						// A parent that needs a reboot to continue cuts the walk off at that
						// point. Neither it nor anything above it gets an order in this run, so
						// those packages end up as WaitingForReboot.
						if (!parentDepPackage.IsRebootRequiredToContinue)
						{
							var parentDepUpdate =
								updatePackages.Where(update => update.ReleaseId == parentDepPackage.ReleaseId)
								              .FirstOrDefault();
							if (parentDepUpdate != null)
							{
								// A parent reached twice keeps the order from its first visit. The
								// walk still goes on above it, adding only parents not yet
								// present.
								if (!updates.ContainsKey(parentDepUpdate))
								{
									updates.Add(parentDepUpdate, counter);
									Logger.Debug(string.Format("The update {0} is added for installation, and its install order is {1}", parentDepUpdate.ReleaseId, counter));
								}
								// The counter rises only when this parent has parents of its own,
								// so a parent at the top of a chain does not change the number its
								// siblings receive.
								if (parentDepPackage.Dependencies != null && parentDepPackage.Dependencies.RequiredBy != null && parentDepPackage.Dependencies.RequiredBy.Count > 0)
								{
									counter += 1;
									GetDependencyUpdatesForCurrentRun(parentDepUpdate, updatePackages, ref updates,
										ref counter);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Installs plug-in packages through their plug-ins, using the request groups saved in the
		/// PDK applicability cache. Returns no results at all when that cache has no data. Packages
		/// are matched to plug-ins by PluginId, against the global plug-in list plus the cached
		/// local one. A package whose plug-in is in neither list gets no result.
		/// </summary>
		private List<UpdateComponentApplyResult> InstallPluginUpdates(List<TorritixUpdatePackageInfo> packages, PluginManager globalPluginManager, CancellationToken cancellationToken)
		{
			List<UpdateComponentApplyResult> results = new List<UpdateComponentApplyResult>();

			ApplicabilityCacheData pdkCacheData = Domain.ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Pdk).GetData();

			if (pdkCacheData != null)
			{
				// Local plug-ins are added only when the cache holds a local plug-in manager.
				var allPluginInfo = pdkCacheData.LocalPluginManager != null
					                    ? globalPluginManager.PluginHoodList.Concat(
						                      pdkCacheData.LocalPluginManager.PluginHoodList)
					                    : globalPluginManager.PluginHoodList;

				foreach (PluginHood pluginHood in allPluginInfo)
				{
					try
					{
						// All packages of one plug-in share one try block. The catch at the end
						// decides what a failure does to the rest of them.
						foreach(TorritixUpdatePackageInfo package in packages.Where(item => item.PluginId.Equals(pluginHood.Plugin.UniqueID)))
						{
							List<ResponseItemInfo> itemList = new List<ResponseItemInfo>();

							// The dictionary indexer throws KeyNotFoundException when the plug-in
							// has no request info. The outer catch logs it and reports the rest
							// of this plug-in's packages as failed.
							ComponentRequestGroupInfo group = pdkCacheData.ComponentRequestInfoDictionary[package.PluginId.Value].GetGroup(package.Identifier);

							// Before installing, each file of the group is checked on disk, and
							// its state, Success or Failure, is reported to the plug-in context as
							// a download step. The install is still attempted when some files
							// failed.
							foreach (ComponentRequestItemInfo itemInfo in group.RequestItemList)
							{
								ResponseState state = ResponseState.Failure;
								if (itemInfo.IsValid(pluginHood.PluginContext) &&
								    File.Exists(itemInfo.FilePathName))
								{
									state = ResponseState.Success;
								}

								ResponseItemInfo responseItemInfo;
								itemList.Add(responseItemInfo = itemInfo.ToResponseItemInfoWithValidation(pluginHood.PluginContext, state));
								pluginHood.PluginContext.OnStateChanged(new StateChangedEventArgs(HostStage.Download, responseItemInfo));
							}

							// Progress moves forward before the cancellation check, so cancelled
							// packages are still counted.
							UpdateStage(_currentPackage++, _totalPackage, group.Name, skipStageProcessing: false);

							if (cancellationToken.IsCancellationRequested)
							{
								string message = string.Format("Operation canceled by user. Plugin update '{0}' will not be installed", group.Name);
								Logger.ActivityNormal(ApplicationName, message);
								Logger.Info(message);

								results.Add(new UpdateComponentApplyResult(ApplyResultCode.Cancelled, package));
								continue;
							}

							Logger.Info(string.Format("Installing {0} files for Plugin update '{1}'", group.RequestItemList.Count, group.Name));
							Logger.ActivityNormal(ApplicationName, string.Format("Installing {0} files for Plugin update '{1}'",group.RequestItemList.Count, group.Name));

							// Demo and test mode report Succeeded without calling the plug-in.
							if (ServiceCfg.DemoMode.IsEnabled || Settings.General.TestMode)
							{
								Logger.Debug($"Demo Mode: Skipping installation of the {group.RequestItemList.Count} files for Plugin update '{group.Name}' because we are in demo mode");
								results.Add(new UpdateComponentApplyResult(ApplyResultCode.Succeeded, package));
								continue;
							}

							try
							{
								var progress = new MarshalProgress<UpdateProgressInfo>();
								// The plug-in call is blocked on with Result, so task failures
								// arrive wrapped in an AggregateException. RebootSystem in the
								// response maps to RequiresReboot, and anything else maps to
								// Succeeded.
								var response = pluginHood.Plugin.UpdateAsync(new ResponseInfo(itemList.AsReadOnly()), progress, cancellationToken).Result;
								if (response.RebootSystem)
								{
									Logger.Info(string.Format("Installed (requires reboot) {0} files for Plugin - '{1}' Pluginid - '{2}' Group - '{3}' Groupid - '{4}'",
															  group.RequestItemList.Count, package.Description, package.PluginId, group.Description, group.UniqueID));
									Logger.ActivityNormal(ApplicationName, string.Format("Installed (requires reboot) {0} files for Plugin - '{1}' Pluginid - '{2}' Group - '{3}' Groupid - '{4}'",
															  group.RequestItemList.Count, package.Description, package.PluginId, group.Description, group.UniqueID));

									results.Add(new UpdateComponentApplyResult(ApplyResultCode.RequiresReboot, package));
								}
								else
								{
									Logger.Info(string.Format("Installed {0} files for Plugin - '{1}' Pluginid - '{2}' Group - '{3}' Groupid - '{4}'",
															  group.RequestItemList.Count, package.Description, package.PluginId, group.Description, group.UniqueID));
									Logger.ActivityNormal(ApplicationName, string.Format("Installed {0} files for Plugin - '{1}' Pluginid - '{2}' Group - '{3}' Groupid - '{4}'",
															  group.RequestItemList.Count, package.Description, package.PluginId, group.Description, group.UniqueID));

									results.Add(new UpdateComponentApplyResult(ApplyResultCode.Succeeded, package));
								}
							}
							catch (AggregateException agEx)
							{
								//If a task is cancelled, its ok and downloaded updates will be cleaned afterwards
								if (agEx.InnerException is TaskCanceledException)
								{
									string message = string.Format("Operation canceled by user. Plugin update '{0}' will not be installed", group.Name);
									Logger.ActivityNormal(ApplicationName, message);
									Logger.Info(message);

									results.Add(new UpdateComponentApplyResult(ApplyResultCode.Cancelled, package));
									continue;
								}
								else
								{
									//Any other exception will be cleaned at the outer catch and thrown
									throw;
								}
							}
						}
					}
					catch (Exception exception)
					{
						Logger.Info(string.Format("### Exception of type {0} was thrown ###{1}{2}",
						                          exception.GetType()
						                                   .FullName, Environment.NewLine, exception));
						// Any other exception stops this plug-in's loop. Every package of the
						// plug-in that has no result yet gets Failed, and the next plug-in is
						// still processed. Existing results are matched by reference.
						results.AddRange(packages.Where(item => item.PluginId.Equals(pluginHood.Plugin.UniqueID) && !results.Any(result => result.UpdateComponent == item))
						                         .Select(item => new UpdateComponentApplyResult(ApplyResultCode.Failed, item)));
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Verify downloaded Plugin content
		/// </summary>
		/// <param name="itemInfo"></param>
		/// <returns></returns>
		protected bool VerifyPluginDownload(ComponentRequestItemInfo itemInfo)
		{
			// Builds the expected hash as upper-case hex, two digits per byte, so bytes 0x0A 0xFF
			// become '0AFF', and compares it with the file's hash using the item's algorithm. Any
			// mismatch or exception deletes the file and returns false. A caller that checks
			// File.Exists afterwards therefore finds the file gone.
			bool status = true;

			Logger.Info($"Verifying check sum: {itemInfo.FilePathName}");

			try
			{
				StringBuilder hashStringBuilder = new StringBuilder();
				// A null Hash or Data makes this loop throw. The catch below handles it, and it
				// counts as a failed check.
				foreach (byte item in itemInfo?.Hash?.Data)
				{
					hashStringBuilder.Append(item.ToString("X2"));
				}

				if (itemInfo.Hash?.Data == null ||
				    !VerificationProvider.VerifyHash(itemInfo.FilePathName,
				                                     hashStringBuilder?.ToString(),
				                                     itemInfo.Hash.AlgorithmName.MapHash()))
				{
					Logger.Warn($"Plugin file '{itemInfo.FilePathName}' has invalid check sum [{itemInfo.Hash.AlgorithmName.ToString()}] [{hashStringBuilder}]");
					Logger.ActivityNormal(ApplicationName, $"Plugin file '{itemInfo.FilePathName}' has invalid check sum.");
					status = false;
					Domain.Updates.TryDeleteFile(itemInfo.FilePathName);
				}
				else
				{
					Logger.Info(string.Format("Verfied check sum: {0}", itemInfo.FilePathName));
				}
			}
			catch (Exception exception)
			{
				Logger.Error(string.Format("Error verifying plugin file '{0}', [{1}]", itemInfo.FilePathName, exception.StackTrace));
				Domain.Updates.TryDeleteFile(itemInfo.FilePathName);
				status = false;
			}

			return status;
		}

		/// <summary>
		/// Downloads and checks each package and returns one download result for each: ordinary
		/// packages first, then plug-in packages file by file. Cancellation throws through
		/// AbortIfCanceled instead of producing results. Files already present are not fetched
		/// again but are checked the same way. Any exception is logged and rethrown.
		/// </summary>
		protected List<UpdateComponentDownloadResult> Download(List<TorritixUpdatePackageInfo> packages, CancellationToken cancellationToken)
		{
			try
            {
				if (!Directory.Exists(Settings.General.DownloadPath))
				{
					Directory.CreateDirectory(Settings.General.DownloadPath);
				}

				if (!Directory.Exists(Settings.General.PluginDownloadPath))
				{
					Directory.CreateDirectory(Settings.General.PluginDownloadPath);
				}

				var downloadResults = new List<UpdateComponentDownloadResult>();

				// The directories are created before this check, so they exist even when there is
				// nothing to download.
				if (!packages.Any())
				{
					string message = "No packages to download";
					Logger.Info(message);
					Logger.ActivityNormal(ApplicationName, message);
					return downloadResults;
				}

				// One counter covers both ordinary and plug-in packages, so progress runs from 1
				// to the full count across both loops.
				int totalPackages = packages.Count;
				int currentPackage = 1;

				bool telemetryConsent = ApplicationInfo.TelemetryConsent ?? Settings.General.UserConsent;

				var telemetryHoldingDirectory =
					Settings.General.TelemetryHoldingDirectory;

				Logger.Info($"Torritix Improvement Program Participation: {telemetryConsent}");

				var updateProgressProxy = ProxySelector.GetAutoSelectedWebProxy(new Uri("https://telemetry.example"),
					proxyInfo: null);
				using (var telemetryEventing = new PlatinumEventing(ApplicationName, ApplicationVersion, telemetryHoldingDirectory,
										 updateProgressProxy, telemetryConsent))
				{
					foreach (var package in packages.Where(package => !package.PluginId.HasValue))
					{
						AbortIfCanceled(cancellationToken);


						UpdateOperationFileErrors err = UpdateOperationFileErrors.NoError;

						UpdateStage(currentPackage++, totalPackages, package.Name, skipStageProcessing: false);

						// The local path is DownloadPath joined with the package's File value and
						// made absolute.
						var path = Path.GetFullPath(Path.Combine(Settings.General.DownloadPath, package.File));
						if (!File.Exists(path))
						{
							telemetryEventing.SendDownloadStartedEvent(package.DownloadUri.AbsoluteUri, package.File,
															 package.ReleaseId);
							if (!Domain.RemoteFile.Download(ApplicationName, package.DownloadUri, path, _proxy, cancellationToken))
							{
								Logger.Warn(string.Format("Download failed '{0}' [{1}]", package.Name, package.DownloadUri.AbsoluteUri));
								Logger.ActivityNormal(ApplicationName, string.Format("Download failed '{0}'.", package.Name));
								downloadResults.Add(new UpdateComponentDownloadResult(DownloadResultCode.FileNotFound, package));
								err = UpdateOperationFileErrors.DownloadError;
								
								telemetryEventing.SendDownloadFailedEvent(err.ToString(), package.HashValue, package.File,
																package.FileSize.ToString(), package.ReleaseId,
																package.DownloadUri.AbsoluteUri);

								continue;
							}
							else
							{
							  Logger.Info(string.Format("Downloaded '{0}' to [{1}]", package.Name, path));
							  Logger.ActivityNormal(ApplicationName, string.Format("Downloaded '{0}' [{1} Bytes]", package.Name, package.FileSize));
							}

						}
						else
						{
							Logger.Info(string.Format("Package '{0}' [{1}] already exist, skipping download", package.Name, package.DownloadUri.AbsoluteUri));
							Logger.ActivityNormal(ApplicationName, string.Format("Package '{0}' already exist, skipping download.", package.Name));
						}

						Logger.Info(string.Format("Verifying package size: {0}", path));
						var info = new FileInfo(path);
						// A size mismatch on its own keeps the result code at Failed. Only the
						// hash and signature checks set more specific codes.
						if (package.FileSize != info.Length)
						{
							string message = string.Format("Package '{0}' filesize check failed ({1})/ Actual ({2}).", package.Name, package.FileSize, info.Length);
							Logger.Warn(message);
							Logger.ActivityNormal(ApplicationName, message);
							err |= UpdateOperationFileErrors.FileSizeError;
						}

	                    //default to failure - overridden for specific failures
	                    DownloadResultCode opResult = DownloadResultCode.Failed;

						Logger.Info(string.Format("Verifying package check sum: {0}", path));
						// An exception during hash verification counts as an invalid check sum.
						try
						{
							// A null expected hash fails the check without hashing the file.
							if (package.HashValue == null ||
								!VerificationProvider.VerifyHash(path, package.HashValue, (HashType)package.HashAlgorithm))
							{
								Logger.Warn(string.Format("Package '{0}' has invalid check sum [{1}][{2}]", package.Name, package.HashAlgorithm.ToString(), package.HashValue));
								Logger.ActivityNormal(ApplicationName, string.Format("Package '{0}' has invalid check sum.", package.Name));
								err |= UpdateOperationFileErrors.HashError;
								opResult = DownloadResultCode.InvalidChecksum;
							}
						}
						catch (Exception exception)
						{
							Logger.Error(string.Format("Error verifying Package '{0}', [{1}]", package.Name, exception.StackTrace));
							err |= UpdateOperationFileErrors.HashError;
							opResult = DownloadResultCode.InvalidChecksum;
						}

						Logger.Info(string.Format("Verifying package signature: {0}", path));
						// The signature check comes after the hash check. When both fail, the
						// reported code is InvalidDigitalSignature.
						if (!VerificationProvider.IsSigned(path))
						{
							string message = string.Format("Package '{0}' [{1}] is not signed.", package.Name,
								package.DownloadUri);
							Logger.Warn(message);
							Logger.ActivityNormal(ApplicationName, message);
                            opResult = DownloadResultCode.InvalidDigitalSignature;
							err |= UpdateOperationFileErrors.SignatureError;
						}

						// Any recorded error deletes the file, so a later call finds it missing
						// and downloads it again. The telemetry event receives the combined error
						// flags as text.
						if (err != UpdateOperationFileErrors.NoError)
						{
							string message = string.Format("Failed, deleting Package '{0}' [{1}]", package.Name, package.File);
							Logger.Warn(message);
							Logger.ActivityNormal(ApplicationName, message);
							File.Delete(path);
							downloadResults.Add(new UpdateComponentDownloadResult(opResult, package));
							telemetryEventing.SendDownloadFailedEvent(err.ToString(), package.HashValue, package.File,
															package.FileSize.ToString(), package.ReleaseId,
															package.DownloadUri.AbsoluteUri);
						}
						else
						{
							telemetryEventing.SendDownloadCompletedEvent(package.File, package.HashValue, package.ReleaseId, package.DownloadUri.AbsoluteUri);
							Logger.ActivityNormal(ApplicationName, string.Format("Package '{0}' verified.", package.Name));
							Logger.Info(string.Format("Package '{0}' [{1}] verified.", package.Name, package.File));
							// The copy is the same except that its file is the full local path,
							// which Install later runs and deletes.
							var downloadedPackage = new TorritixUpdatePackageInfo(package.Identifier,
								package.ReleaseId, package.Name, package.VendorVersion, package.TorritixVersion, package.ReleaseDate,
								package.Criticality, package.ComponentType, package.Category, package.IsInventoryComponent,
								package.IsIsvLocked, package.DownloadUri, path, package.FileSize, package.HashValue,
								package.HashAlgorithm, package.Description,
								package.Dependencies, package.HasDependency, package.IsDependency,
								package.IsDockUpdate, package.IsRebootRequiredToContinue, package.ImportantInfoUrl, package.ComponentIdMatchingInventory, package.InventoryVersion, package.SharedModules, package.Certifications, package.PluginId);
							downloadResults.Add(new UpdateComponentDownloadResult(DownloadResultCode.Succeeded, downloadedPackage));
						}
					}

					//Download Plugin packages
					var cache = Domain.ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Pdk);
	                // With no PDK cache data there is no request info, so every plug-in package
	                // fails without any download attempt.
	                if (cache.IsEmpty())
	                {
						packages.Where(package => package.PluginId.HasValue)
							.ToList()
							.ForEach(package =>
							{
								string skippedMessage = string.Format("Downloading failed Plugin '{0}'", package.Description);
								Logger.Warn(skippedMessage);
								Logger.ActivityNormal(ApplicationName, skippedMessage);

								downloadResults.Add(new UpdateComponentDownloadResult(DownloadResultCode.Failed, package));
							});
					}
					else
					{
						var pdkCacheData = cache.GetData();

						packages.Where(package => package.PluginId.HasValue)
							.ToList()
							.ForEach(package =>
							{
								AbortIfCanceled(cancellationToken);


								UpdateStage(currentPackage++, totalPackages, package.Name, skipStageProcessing: false);

								ComponentRequestInfo requestInfo;

								// A plug-in package whose plug-in has no request info in the cache
								// fails.
								if (pdkCacheData.ComponentRequestInfoDictionary.TryGetValue(package.PluginId.Value, out requestInfo))
								{
									bool downloadStatus = true;
									bool downloadVerifyStatus = true;

									var group = requestInfo.GetGroup(package.Identifier);

									string message = string.Format("Downloading {0} files for Plugin - '{1}' Pluginid - '{2}' Groupid - '{3}'", group.RequestItemList.Count, group.Description, package.PluginId, group.UniqueID);
									Logger.Info(message);
									Logger.ActivityNormal(ApplicationName, message);

									foreach (ComponentRequestItemInfo itemInfo in group.RequestItemList)
									{
										Logger.Info("Checking if download path is canonicalize");
										// Each target path must lie inside PluginDownloadPath. The
										// first path outside it stops this package's loop and
										// fails the package.
										if (!Domain.Updates.CheckPathIsCanonicalize(Settings.General.PluginDownloadPath, itemInfo.FilePathName))
										{
											string rejectedPathMessage = string.Format("Canonicalization check failed [{0}], skipping download", itemInfo.FilePathName);
											Logger.Warn(rejectedPathMessage);
											Logger.ActivityNormal(ApplicationName, rejectedPathMessage);
											downloadStatus = false;
											break;
										}


										// An existing file is verified first. If that fails it is
										// deleted, so the check below finds it missing, downloads
										// it again and verifies the new copy. downloadVerifyStatus
										// then reflects the new file.
										if (File.Exists(itemInfo.FilePathName))
										{
											string existingFileMessage = string.Format("Plugin file '{0}' already exist, skipping download", itemInfo.FilePathName);
											Logger.Info(existingFileMessage);
											Logger.ActivityNormal(ApplicationName, existingFileMessage);
											downloadVerifyStatus = VerifyPluginDownload(itemInfo);
											downloadStatus = true;
										}

										if (!File.Exists(itemInfo.FilePathName))
										{
											string downloadingMessage = string.Format("Downloading plugin file '{0}'", itemInfo.FilePathName);
											Logger.Info(downloadingMessage);
											Logger.ActivityNormal(ApplicationName, downloadingMessage);
											if (!Domain.RemoteFile.Download(ApplicationName, itemInfo.RequestUri, itemInfo.FilePathName, _proxy, cancellationToken))
											{
												string downloadFailedMessage = string.Format("Download failed '{0}'", itemInfo.RequestUri);
												Logger.Warn(downloadFailedMessage);
												Logger.ActivityNormal(ApplicationName, downloadFailedMessage);
												downloadStatus = false;
												break;
											}

											downloadVerifyStatus = VerifyPluginDownload(itemInfo);
											if (!downloadVerifyStatus)
											{
												break;
											}
										}
									}

									//Make sure all downloads were successful.
									if (downloadStatus && downloadVerifyStatus)
									{
										string downloadedMessage = string.Format("Downloaded {0} files for Plugin '{1}'", group.RequestItemList.Count, group.Description);
										Logger.Info(downloadedMessage);
										Logger.ActivityNormal(ApplicationName, downloadedMessage);
										downloadResults.Add(new UpdateComponentDownloadResult(DownloadResultCode.Succeeded , package));
									}
									else if (!downloadVerifyStatus)
									{
										// A failed verification reports InvalidChecksum even when
										// a later download also failed. Path and download failures
										// on their own report Failed.
										downloadResults.Add(new UpdateComponentDownloadResult(DownloadResultCode.InvalidChecksum, package));
									}
									else
									{
										downloadResults.Add(new UpdateComponentDownloadResult(DownloadResultCode.Failed, package));
									}

								}
								else
								{
									string message = string.Format("Downloading failed for Plugin '{0}'", package.Description);
									Logger.Warn(message);
									Logger.ActivityNormal(ApplicationName, message);

									downloadResults.Add(new UpdateComponentDownloadResult(DownloadResultCode.Failed, package));
								}
							});
						}
				}

				return downloadResults;
			}
			catch (Exception exception)
			{
				Logger.Error(exception.StackTrace);
				throw;
			}
		}

		/// <summary>
		/// Refreshes the inventory collector through the inventory domain, using this operation's
		/// proxy.
		/// </summary>
		protected void UpdateInventoryCollector(CancellationToken cancellationToken)
		{
			InventoryDomain.UpdateInventoryCollector(ApplicationName, _proxy, cancellationToken);
		}

		protected Inventory GetSystemInventory(CancellationToken cancellationToken,
			bool useExistingInventory = false, InventoryScanProgress progress = null)
		{
			return InventoryDomain.GetInventory(_appName, _proxy, cancellationToken, progress: progress, useExistingInventory: useExistingInventory);
		}

		protected string GetInventoryFilePath(CancellationToken cancellationToken,
			InventoryScanProgress progress = null)
		{
			return InventoryDomain.GetLatestInventoryXmlFile(_appName, _proxy, cancellationToken, progress: progress);
		}

		/// <summary>
		/// The two PDK config builders differ only in ignoreCustomLists, and both pass an empty
		/// system id.
		/// </summary>
		protected LegacyDcuConfig GetPdkConfig(ProxyInfo proxy, string inventoryFile, Uri catalogUri = null)
		{
			string systemId = string.Empty;
			LegacyDcuConfigParameters inputParameters = new LegacyDcuConfigParameters(inventoryFile: inventoryFile, catalogUri: catalogUri, systemId: systemId, ignoreCustomLists: false);
			return ApplicabilityConfig.GetPdkUpdateConfig(ApplicationName, proxy, inputParameters);
		}

		protected LegacyDcuConfig GetPdkIgnoreCustomListsConfig(ProxyInfo proxy, string inventoryFile, Uri catalogUri = null)
		{
			string systemId = string.Empty;
			LegacyDcuConfigParameters inputParameters = new LegacyDcuConfigParameters(inventoryFile: inventoryFile, catalogUri: catalogUri, systemId: systemId, ignoreCustomLists: true);
			return ApplicabilityConfig.GetPdkUpdateConfig(ApplicationName, proxy, inputParameters);
		}


		/// <summary>
		/// The ISV config is always built with a null catalog URI.
		/// </summary>
		protected LegacyDcuConfig GetIsvConfig(ProxyInfo proxy, string inventoryFile)
		{
			Uri catalogUri = null;
			var systemId = string.Empty;
			LegacyDcuConfigParameters inputParameters = new LegacyDcuConfigParameters(inventoryFile: inventoryFile, catalogUri: catalogUri, systemId: systemId, ignoreCustomLists: false);
			return ApplicabilityConfig.GetIsvUpdateConfig(ApplicationName, proxy, inputParameters);
		}

		/// <summary>
		/// Returns the applicable PDK packages. They come from the cache when it is filled, current
		/// and not dirty for the present configuration. Otherwise the inventory is refreshed and
		/// scanned, the catalog is read, and the result is stored in the cache. Plug-in packages
		/// are added only for the PDK catalog type.
		/// </summary>
		protected List<TorritixUpdatePackageInfo> GetPdkUpdatesWithCaching(UpdateOperationType updateOperationType, string applicationName, PluginManager globalPluginManager, Uri catalogUri, CancellationToken cancellationToken, bool skipStageProcessing = false)
		{
			List<TorritixUpdatePackageInfo> packages;

			
			ApplicabilityCacheConfig cacheConfig = GetPdkApplicabilityCacheConfig(_proxy, inventoryFile: null);
			 
			//Validate if the updates are already cached. If so, then use from the cache
			ApplicabilityCache cache = ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Pdk);

			Logger.ActivityNormal(applicationName, "Checking for updates");


			// Cached results are used only when the cache is present, current and not dirty for
			// this configuration. Stage weights are still advanced through CheckingForUpdates so that overall
			// progress stays consistent.
			if (!(cache.IsEmptyExpiredOrDirty(cacheConfig)))
			{
				packages = cache.GetData().TorritixUpdatePackageInfoList;

				Logger.Info("Applicable updates were retrieved from the cache.");
				Logger.ActivityNormal(applicationName, "Applicable updates were retrieved from the cache.");

				//Since operation from local cache anbd do not move any stages, 
				//just move to last stages
				EnterStage(ProgressStage.CheckingForUpdates, skipStageProcessing: skipStageProcessing);
				ExitStage(ProgressStage.CheckingForUpdates, skipStageProcessing: skipStageProcessing);
			}
			else
			{
				//1 . Call to update inventory
				EnterStage(ProgressStage.CheckingUpdatingComponents, skipStageProcessing: skipStageProcessing);
				// Cancellation checks sit inside each stage, so a cancel leaves that stage entered
				// without an ExitStage.
				AbortIfCanceled(cancellationToken);
				UpdateInventoryCollector(cancellationToken);
				ExitStage(ProgressStage.CheckingUpdatingComponents, skipStageProcessing: skipStageProcessing);

				//2. Get inventory file path
				EnterStage(ProgressStage.Scanning, skipStageProcessing: skipStageProcessing);
				AbortIfCanceled(cancellationToken);
				var inventoryFile = GetInventoryFilePath(cancellationToken);
				ExitStage(ProgressStage.Scanning, skipStageProcessing: skipStageProcessing);

				//3. Get applicable updates
				EnterStage(ProgressStage.CheckingForUpdates, skipStageProcessing: skipStageProcessing);
				AbortIfCanceled(cancellationToken);
				LegacyDcuConfig pdkConfig;
				// Only the two PDK operation types are accepted. Any other type throws before a
				// catalog is read.
				switch (updateOperationType)
				{
					case UpdateOperationType.GetPdkUpdates:
						pdkConfig = GetPdkConfig(_proxy, inventoryFile, catalogUri);
					break;
					case UpdateOperationType.GetPdkUpdatesIgnoreCustomLists:
						pdkConfig = GetPdkIgnoreCustomListsConfig(_proxy, inventoryFile, catalogUri);
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(updateOperationType), updateOperationType, null);
				}
				

				 // An empty catalog path gives an empty package list and is not treated as an
				 // error.
				 packages = string.IsNullOrEmpty(pdkConfig.PdkCatalogFilePath)
					? new List<TorritixUpdatePackageInfo>()
					: GetPdkUpdates(pdkConfig);

				PluginManager pluginManager = null;

				// Initialize the list of requests available from plug-ins
				Dictionary<Guid, ComponentRequestInfo> pluginRequestInfo = null;

				//Get plugins and Isv updates only for remote JSON catalog flow.
				if (pdkConfig.CatalogType == ClientCatalogType.Pdk)
				{
					// For the PDK catalog type, plug-in packages are appended and their request
					// info is kept for the cache, where Download and InstallPluginUpdates read it
					// later. For other types an empty local manager and no request info are
					// stored.
					pluginManager = GetLocalPluginManager(cache);

					List<TorritixUpdatePackageInfo> pluginPackages = GetPluginUpdates(globalPluginManager, pluginManager,
						cancellationToken, out pluginRequestInfo);

					packages.AddRange(pluginPackages);

				}
				else
				{
					pluginManager = new PluginManager(PluginGroup.Local);
				}

				ExitStage(ProgressStage.CheckingForUpdates, skipStageProcessing: skipStageProcessing);

				//ISV are not implemented in this feature release
				List<IsvDevice> isvDevices = null;

				//Store in the cache
				ApplicabilityCacheData cacheData = new ApplicabilityCacheData(packages, pluginManager, pluginRequestInfo, isvDevices);
				// The new data replaces the cache entry for cacheConfig, including the local
				// plug-in manager and request info that later Download and install calls read.
				cache.SetData(cacheConfig, cacheData);

			}


			return packages;
		}

		/// <summary>
		/// Reuses the local plug-in manager held in the cache when there is one. Otherwise creates
		/// a new local-group manager and starts its load with no cancellation token.
		/// </summary>
		private static PluginManager GetLocalPluginManager(ApplicabilityCache cache)
		{
			PluginManager manager;
			if (cache.IsEmpty() || cache.GetData().LocalPluginManager == null)
			{
				//Create a local PluginManager
				//This means current code will always lead to call load again.
				//Possibility - PDK contents cached and in this run either PDK content is changed or
				//              > Just metadata pulled to check for changes than the complete release.
				manager = new PluginManager(PluginGroup.Local);
				manager.LoadAsync(CancellationToken.None).ConfigureAwait(continueOnCapturedContext:false);
			}
			else
			{
				//Use the local Plugin manager
				manager = cache.GetData().LocalPluginManager;
			}

			return manager;
		}


		

		/// <summary>
		/// ISV counterpart of GetPdkUpdatesWithCaching, using the ISV cache. Here cancellation is
		/// checked before each stage is entered, and the cache entry holds only the device list.
		/// </summary>
		protected List<IsvDevice> GetIsvUpdatesWithCaching(string applicationName, CancellationToken cancellationToken, bool skipStageProcessing = false)
		{
			List<IsvDevice> devicesApplicability;

			ApplicabilityCacheConfig cacheConfig = GetIsvApplicabilityCacheConfig(_proxy, inventoryFile: null);
			 
			//Validate if the Isv updates are already cached. If so, then use from the cache
			ApplicabilityCache cache = Domain.ApplicabilityCachesManager.GetCacheInstance(CacheCatalogType.Isv);

			Logger.ActivityNormal(applicationName, "Checking for ISV updates");

			if (!(cache.IsEmptyExpiredOrDirty(cacheConfig)))
			{
				devicesApplicability = cache.GetData().IsvDevicesList;

				Logger.Info("Applicable ISV updates were retrieved from the cache.");
				Logger.ActivityNormal(applicationName, "Applicable ISV updates were retrieved from the cache.");

				//Since operation from local cache anbd do not move any stages, 
				//just move to last stages
				EnterStage(ProgressStage.CheckingForUpdates, skipStageProcessing: skipStageProcessing);
				ExitStage(ProgressStage.CheckingForUpdates, skipStageProcessing: skipStageProcessing);
			}
			else
			{
				//1 . Call to update inventory
				AbortIfCanceled(cancellationToken);
				EnterStage(ProgressStage.CheckingUpdatingComponents, skipStageProcessing: skipStageProcessing);
				UpdateInventoryCollector(cancellationToken);
				ExitStage(ProgressStage.CheckingUpdatingComponents, skipStageProcessing: skipStageProcessing);

				//2. Get inventory file path
				AbortIfCanceled(cancellationToken);
				EnterStage(ProgressStage.Scanning, skipStageProcessing: skipStageProcessing);
				var inventoryFile = GetInventoryFilePath(cancellationToken);
				ExitStage(ProgressStage.Scanning, skipStageProcessing: skipStageProcessing);

				//3. Get applicable updates
				AbortIfCanceled(cancellationToken);
				EnterStage(ProgressStage.CheckingForUpdates, skipStageProcessing: skipStageProcessing);
				var isvConfig = GetIsvConfig(_proxy, inventoryFile);
				devicesApplicability = string.IsNullOrEmpty(isvConfig.IsvCatalogFilePath)
					? new List<IsvDevice>()
					: GetIsvUpdates(isvConfig, cancellationToken);
				ExitStage(ProgressStage.CheckingForUpdates, skipStageProcessing: skipStageProcessing);

				//Store in the cache
				ApplicabilityCacheData cacheData = new ApplicabilityCacheData(torritixUpdatePackageInfoList: null, localPluginManager: null,
					componentRequestInfoDictionary: null, devicesApplicability);
				cache.SetData(cacheConfig, cacheData);

			}

			return devicesApplicability;
		}

		/// <summary>
		/// A default testDate selects the normal catalog read. Any other value goes to the overload
		/// that takes a date. The components are then mapped against the config's base location.
		/// </summary>
		protected List<TorritixUpdatePackageInfo> GetPdkUpdates(LegacyDcuConfig config, DateTime testDate = default(DateTime))
		{
			// Since it's a 'new' PDK flow, then it must be instance of the ComponentInfoList.
			// The test data reside in separate pure XML instance [see ComponentInfoList.Deserialize()],
			// whose extension .xml doesn't distinguish it from actual XME metadata files.
			var components = testDate == default(DateTime)
				                ? Domain.Applicability.GetPdkUpdates(config)
				                : Domain.Applicability.GetPdkUpdates(config, testDate);

			return Domain.Applicability.MapToTorritixUpdateComponentInfos(components, config.BaseLocationUri);
		}

		protected List<IsvDevice> GetIsvUpdates(LegacyDcuConfig isvConfig, CancellationToken cancellationToken)
		{
			return Domain.Applicability.MapToIsvReportDevice(
				Domain.Applicability.GetIsvUpdates(isvConfig), isvConfig.BaseLocationUri, this._appName, this._proxy, cancellationToken);
		}

		/// <summary>
		/// Finds mandatory updates without refreshing the inventory collector. The Scanning stage
		/// covers locating the inventory and building the mandatory config, and CheckingForUpdates
		/// covers reading the hidden updates. A config with no base location gives an empty list.
		/// </summary>
		protected List<TorritixUpdatePackageInfo> GetMandatoryUpdates(string appName, CancellationToken cancellationToken)
		{
			// 2. Get inventory file path
			AbortIfCanceled(cancellationToken);
			EnterStage(ProgressStage.Scanning, skipStageProcessing: false);
			var inventoryFile = GetInventoryFilePath(cancellationToken);
			AbortIfCanceled(cancellationToken);

			var inventoryParams = new LegacyDcuConfigParameters(inventoryFile: inventoryFile, catalogUri: null, systemId: "", ignoreCustomLists: false);
            var mandatoryConfig = ApplicabilityConfig.GetMandatoryUpdatesConfig(appName, _proxy, inventoryParams);
			ExitStage(ProgressStage.Scanning, skipStageProcessing: false);
			AbortIfCanceled(cancellationToken);

			// 3. Get applicable updates
			EnterStage(ProgressStage.CheckingForUpdates, skipStageProcessing: false);

			// Since it's a 'new' DLL flow, then it must be instance of the ComponentInfoList.
			// The test data reside in separate pure XML instance [see ComponentInfoList.Deserialize()],
			// whose extension .xml doesn't distinguish it from actual XME metadata files.
			var packages = mandatoryConfig.BaseLocationUri == null
				              ? new List<TorritixUpdatePackageInfo>()
				              : GetMandatoryUpdates(mandatoryConfig);
			ExitStage(ProgressStage.CheckingForUpdates, skipStageProcessing: false);
			return packages;
		}

		/// <summary>
		/// Mandatory updates are the hidden updates of the given config.
		/// </summary>
		protected List<TorritixUpdatePackageInfo> GetMandatoryUpdates(LegacyDcuConfig config)
		{
			return Domain.Applicability.GetHiddenUpdates(config);
		}

		protected List<TorritixUpdatePackageInfo> GetPluginUpdates(PluginManager globalPluginManager, PluginManager localPluginManager, CancellationToken cancellationToken, out Dictionary<Guid, ComponentRequestInfo> pluginRequestInfo)
		{
			return Domain.Applicability.GetPluginUpdates(globalPluginManager, localPluginManager, this.ApplicationName, this._proxy, cancellationToken, out pluginRequestInfo);
		}

		/// <summary>
		/// Reads the applicable PDK updates again through the cache, with progress stages skipped,
		/// and splits the given packages into those still applicable and the rest. Intersect takes
		/// its items from the cached list, so the returned packages are the cached instances, in
		/// cache order and without duplicates. invalidPackages keeps the caller's instances.
		/// </summary>
		protected List<TorritixUpdatePackageInfo> ValidatePdkUpdates(string applicationName, List<TorritixUpdatePackageInfo> packages, PluginManager globalPluginManager, Uri catalogUri, CancellationToken cancellationToken, out List<TorritixUpdatePackageInfo> invalidPackages)
		{
			// Retrieve updates using the cached response
			List<TorritixUpdatePackageInfo> cachedPackages = this.GetPdkUpdatesWithCaching(UpdateOperationType.GetPdkUpdates, applicationName, globalPluginManager, catalogUri, cancellationToken, skipStageProcessing: true);

			// Intersect the cached packages with the package
			var validPackages = cachedPackages.Intersect(packages)
				.ToList();

			// Identify the invalid packages
			invalidPackages = packages.Except(validPackages)
				.ToList();

			return validPackages;
		}

		/// <summary>
		/// Same split for ISV devices, but Intersect runs on the caller's list, so valid devices
		/// keep the caller's instances and order.
		/// </summary>
		protected List<IsvDevice> ValidateIsvUpdates(string applicationName, List<IsvDevice> devices, CancellationToken cancellationToken, out List<IsvDevice> invalidDevices)
		{
			// Retrieve updates using the cached response
			List<IsvDevice> cachedDevices = this.GetIsvUpdatesWithCaching(applicationName, cancellationToken, skipStageProcessing: true);

			// Intersect the devices with the cached devices
			var validDevices = devices.Intersect(cachedDevices)
				                           .ToList();

			// Identify the invalid packages
			invalidDevices = devices.Except(validDevices)
				                    .ToList();

			return validDevices;
		}

		/// <summary>
		/// The PDK cache config records the catalogs path, while the ISV cache config below leaves
		/// it null.
		/// </summary>
		protected ApplicabilityCacheConfig GetPdkApplicabilityCacheConfig(ProxyInfo proxy, string inventoryFile)
		{
			LegacyDcuConfigParameters inputParameters = new LegacyDcuConfigParameters(inventoryFile: inventoryFile, catalogUri: null, systemId: "", ignoreCustomLists: false);
			LegacyDcuConfig legacyDcuConfig = ApplicabilityConfig.GetCachingRelatedPdkUpdateConfig(this.ApplicationName, proxy, inputParameters);
			ApplicabilityCacheConfig cacheConfig = new ApplicabilityCacheConfig
			{
				LegacyDcuConfig = legacyDcuConfig,
				CatalogsPath = Settings.General.CatalogsPath
			};
			return cacheConfig;
		}

		protected ApplicabilityCacheConfig GetIsvApplicabilityCacheConfig(ProxyInfo proxy, string inventoryFile)
		{
			LegacyDcuConfigParameters inputParameters = new LegacyDcuConfigParameters(inventoryFile: inventoryFile, catalogUri: null, systemId: "", ignoreCustomLists: false);
			LegacyDcuConfig legacyDcuConfig = ApplicabilityConfig.GetCachingRelatedIsvUpdateConfig(this.ApplicationName, proxy, inputParameters);
			ApplicabilityCacheConfig cacheConfig = new ApplicabilityCacheConfig
			{
				LegacyDcuConfig = legacyDcuConfig,
				CatalogsPath = null
			};
			return cacheConfig;
		}

		/// <summary>
		/// Static, so all instances of every derived class share this one logger.
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof (UpdateOperation));
		/// <summary>
		/// Running package number for install progress. It starts at 1 and only Install and
		/// InstallPluginUpdates change it, by incrementing it.
		/// </summary>
		private int _currentPackage = 1;

		/// <summary>
		/// Keeps the application name and proxy for later calls, and hands ApplicationInfo itself
		/// to the base Operation.
		/// </summary>
		protected UpdateOperation(ApplicationInfo applicationInfo, ProxyInfo proxyInfo) : base(applicationInfo)
		{
			_appName = applicationInfo.Name;
			_proxy = proxyInfo;
		}

		/// <summary>
		/// Creates a system restore point with a fixed description.
		/// </summary>
		protected static bool CreateSystemRestore()
		{
			return LocalSystem.CreateSystemRestore("Torritix Client Management Service");
		}

		protected static bool DownloadFile(string appName, Uri remote, string local, ProxyInfo proxyInfo, 
			CancellationToken cancellationToken, bool useLongTimeOut = false, Action<IFileTransferOperation> interruptFunction = null)
		{
			return Domain.RemoteFile.Download(appName, remote, local, proxyInfo, cancellationToken, useLongTimeOut, interruptFunction);
		}

		protected static bool ExtractCab(string file, string destination, Action<float> progress = null)
		{
			return Domain.RemoteFile.ExtractAllFilesFromCab(file, destination, progress);
		}

		/// <summary>
		/// Moves progress to the start of stage. The index moves to the first matching entry at or
		/// after the current one, and overall completion is the weight of the earlier stages over
		/// the total. Example: with weights 20, 30 and 50, entering the second stage gives 20/100 =
		/// 0.2. The per-stage item count and completion reset to 0 of 1.
		/// </summary>
		protected void EnterStage(ProgressStage stage, string itemName = null, bool skipStageProcessing = false)
		{
			// If the flag is set, then skip processing for this stage
			if (skipStageProcessing) return;

			float totalCompletion = -1;
			try
			{
				// If stage is not found, the index ends past the array. Completion then comes out
				// as 1, which the check below does not write, and UpdateStage's weight lookup
				// throws and is logged.
				while (_currentStageIndex < StagesToPerform.Length && StagesToPerform[_currentStageIndex].Stage != stage)
				{
					_currentStageIndex++;
				}

				int totalWeight = 0;
				foreach (var stageWeight in StagesToPerform)
				{
					totalWeight += stageWeight.Weight;
				}
				_completedStageWeights = 0;
				for (int i = 0; i < _currentStageIndex; i++)
				{
					_completedStageWeights += StagesToPerform[i].Weight;
				}
				totalCompletion = (float) _completedStageWeights/totalWeight;
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}

			using (ProgressState.Access())
			{
				ProgressState.Stage = stage;
				if (itemName != null)
				{
					ProgressState.ItemName = itemName;
				}
				ProgressState.CurrentItem = 0;
				ProgressState.TotalItem = 1;
				ProgressState.StageCompletion = 0;
				// The value -1 marks a failed calculation. Values of 1 or more, and NaN from a
				// zero total weight, are not written either. Only ReportOperationComplete sets
				// completion to 1.
				if (totalCompletion < 1 && totalCompletion != -1)
				{
					ProgressState.Completion = totalCompletion;
				}
				Logger.Debug($"Enter stage [{stage}]");
			}
		}

		/// <summary>
		/// Byte-based progress: records the counts, then passes their ratio to the float overload.
		/// Example: 3,000 of 12,000 bytes gives 0.25.
		/// </summary>
		protected void UpdateStage(long bytesDownloaded, long totalBytesToDownload, string itemName = null, bool skipStageProcessing = false)
		{
			// If the flag is set, then skip processing for this stage
			if (skipStageProcessing) return;

			using (ProgressState.Access())
			{
				ProgressState.BytesDownloaded = bytesDownloaded;
				ProgressState.TotalBytesToDownload = totalBytesToDownload;
				Logger.Debug(string.Format("Update stage  [{0}]  Bytes [{1}/{2}]",
				                           ProgressState.Stage,
				                           ProgressState.BytesDownloaded,
				                           ProgressState.TotalBytesToDownload));
			}
			UpdateStage((float) bytesDownloaded/totalBytesToDownload, itemName, false);
		}
		/// <summary>
		/// Item-based progress: records the counts, then passes their ratio on, so 2 of 5 items
		/// gives a stage completion of 0.4.
		/// </summary>
		protected void UpdateStage(int currentItem, int totalItem, string itemName = null, bool skipStageProcessing = false)
		{
			// If the flag is set, then skip processing for this stage
			if (skipStageProcessing) return;

			using (ProgressState.Access())
			{
				ProgressState.CurrentItem = currentItem;
				ProgressState.TotalItem = totalItem;
				Logger.Debug(string.Format("Update stage  [{0}]  Item [{1}/{2}]",
				                           ProgressState.Stage,
				                           ProgressState.CurrentItem,
				                           ProgressState.TotalItem));
			}
			UpdateStage((float) currentItem/totalItem, itemName, false);
		}

		/// <summary>
		/// Overall completion is the completed weight plus this stage's weight times
		/// stageCompletion, over the total. Example: with weights 20, 30 and 50, halfway through
		/// the second stage gives (20 + 30 * 0.5) / 100 = 0.35.
		/// </summary>
		protected void UpdateStage(float stageCompletion, string itemName = null, bool skipStageProcessing = false)
		{
			// If the flag is set, then skip processing for this stage
			if (skipStageProcessing) return;

			float totalCompletion = -1;
			try
			{
				int totalWeight = 0;
				foreach (var stageWeight in StagesToPerform)
				{
					totalWeight += stageWeight.Weight;
				}
				totalCompletion = (_completedStageWeights + (float) StagesToPerform[_currentStageIndex].Weight*stageCompletion)/totalWeight;
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}

			using (ProgressState.Access())
			{
				// A null itemName keeps the name already shown.
				ProgressState.ItemName = itemName == null ? ProgressState.ItemName : itemName;
				ProgressState.StageCompletion = stageCompletion;
				if (totalCompletion < 1 && totalCompletion != -1)
				{
					ProgressState.Completion = totalCompletion;
				}
				Logger.Debug($"Update stage [{ProgressState.Stage}] [{ProgressState.StageCompletion}]/[{ProgressState.Completion}]");
			}
		}
		/// <summary>
		/// Marks the current stage done, and throws when stage is not the one last entered.
		/// Completion becomes the weight of all stages up to and including the current one over the
		/// total. With weights 20, 30 and 50, exiting the second stage gives 0.5.
		/// </summary>
		protected void ExitStage(ProgressStage stage, bool skipStageProcessing = false)
		{
			// If the flag is set, then skip processing for this stage
			if (skipStageProcessing) return;

			var progress = GetProgress();
			if (stage != progress.Stage)
			{
				throw new Exception("Attempt to exit a stage that was not started.");
			}

			float totalCompletion = -1;
			try
			{
				int totalWeight = 0;
				foreach (var stageWeight in StagesToPerform)
				{
					totalWeight += stageWeight.Weight;
				}
				_completedStageWeights = 0;
				for (int i = 0; i <= _currentStageIndex; i++)
				{
					_completedStageWeights += StagesToPerform[i].Weight;
				}
				totalCompletion = (float) _completedStageWeights/totalWeight;
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}

			using (ProgressState.Access())
			{
				ProgressState.StageCompletion = 1;
				if (totalCompletion < 1 && totalCompletion != -1)
				{
					ProgressState.Completion = totalCompletion;
				}
				Logger.Debug($"Stage [{stage}] complete");
			}
		}
		
		/// <summary>
		/// The only place that sets overall completion to 1. Stage updates stop just below it.
		/// </summary>
		protected void ReportOperationComplete()
		{
			using (ProgressState.Access())
			{
				ProgressState.Completion = 1;
			}

		}
		
		/// <summary>
		/// When cancellation was requested, logs it, runs cleanUp, then throws
		/// OperationCanceledException through the token. Otherwise does nothing.
		/// </summary>
		protected void AbortIfCanceled(CancellationToken cancellationToken, Action cleanUp = null)
		{
			if (cancellationToken.IsCancellationRequested)
			{
				Logger.ActivityNormal(ApplicationName, "Operation Canceled by user.");
				if (cleanUp != null)
				{
					cleanUp();
				}
				cancellationToken.ThrowIfCancellationRequested();
			}
		}
		
		/// <summary>
		/// Logs the exception, runs cleanUp, then throws ex, so the method never returns normally.
		/// </summary>
		protected void AbortWithException(Exception ex, Action cleanUp = null)
		{

			Logger.ActivityNormal(ApplicationName, $"Operation ended with exception: {ex.Message}");
			Logger.Error("Operation ended with exception", ex);
			if (cleanUp != null)
			{
				cleanUp();
			}

			throw ex;
		}

		/// <summary>
		/// Chooses between rebooting soon, rebooting after a delay, or only telling the user. With
		/// no active console session, the reboot is set for 30 seconds from now and no notification
		/// is sent. With consent and a wait option other than NoWait, the reboot is set that many
		/// minutes ahead. Otherwise, including consent with NoWait, the user is asked to reboot.
		/// When no reboot is needed, Continue is sent.
		/// </summary>
		protected void ScheduleRebootIfNeeded(bool consent, bool isRebootNeeded)
		{
			NotificationType actualNotificationType = NotificationType.NotDefined;

			if (isRebootNeeded)
			{
				#region Immediate reboot
				RebootWaitOption rebootWait = Settings.Schedule.RebootWait;
				if (!LogonUser.AnyActiveConsoleSession)	// Consent is not needed to restart
				{
					using (IScheduler schedule = Scheduler.Scheduler.GetScheduler(ServiceCfg.UpdateScheduler.SchedulerStorageFullPath))
					{
						schedule.RegisterOneTimeEvent(ServiceCfg.UpdateScheduler.AppInfo.Name,
							(int)OperationType.Reboot,
							(DateTime.Now + TimeSpan.FromSeconds(IMMEDIATE_REBOOT_INTERVAL)));
					}
				}
				#endregion
				#region Waiting after restart
				else if (consent && rebootWait != RebootWaitOption.NoWait)
				{
					// The wait option's numeric value is the delay in minutes.
					var delayInMinutes = (int)rebootWait;
					using (IScheduler schedule = Scheduler.Scheduler.GetScheduler(ServiceCfg.UpdateScheduler.SchedulerStorageFullPath))
					{
						// The heads-up notification is sent only when the scheduler returned a
						// registration.
						if (schedule.RegisterOneTimeEvent(ServiceCfg.UpdateScheduler.AppInfo.Name,
							                         (int) OperationType.Reboot,
							                         (DateTime.Now + TimeSpan.FromMinutes(delayInMinutes))) != null)
						{
							// This is a heads-up notification to user that reboot will be needed.
							actualNotificationType = NotificationType.ApplyRebootPending;
						}
					}
				}
				#endregion
				#region Restart required but not now
				else
				{
					// Consent says we should wait for user to reboot, but we can't because consent is false
					actualNotificationType = NotificationType.Reboot;
				}
				#endregion
			}
			else
			{
				// We have no intention to reboot now, but have to tell user to reboot soon
				actualNotificationType = NotificationType.Continue;
			}

			// A notification that cannot be delivered is stored as pending, but only when this
			// operation belongs to the client application itself.
			if (actualNotificationType != NotificationType.NotDefined &&
			    !AppNotifications.TriggerEvent(this.ApplicationInfo, actualNotificationType) &&
			    this.ApplicationInfo.Name == ClientInfo.Name)
			{
				ServiceCfg.UpdateScheduler.PendingNotification = actualNotificationType;
			}
		}

		/// <summary>
		/// Schedules pending-update processing delayInSeconds from now, in the shared scheduler
		/// store.
		/// </summary>
		protected void SchedulePendingUpdates(int delayInSeconds)
		{
			using (IScheduler schedule = Scheduler.Scheduler.GetScheduler(ServiceCfg.UpdateScheduler.SchedulerStorageFullPath))
			{
				schedule.RegisterOneTimeEvent(ServiceCfg.UpdateScheduler.AppInfo.Name,
							(int)OperationType.ProcessPendingUpdates,
							(DateTime.Now + TimeSpan.FromSeconds(delayInSeconds)));

				Logger.Info($"'{ClientInfo.Name}' scheduled to restart after [{delayInSeconds}] seconds from {DateTime.Now.ToLongTimeString()}");

			}
		}

		/// <summary>
		/// Reports whether this system's id appears in the catalog named by the index catalog.
		/// Reading the system id is the Scanning stage, and fetching and reading the index catalog
		/// is the Downloading stage. Each failure exits its stage before throwing, so progress is
		/// not left inside a stage.
		/// </summary>
		protected bool IsSystemIdInIndexCatalog(CancellationToken cancellationToken)
	    {
			EnterStage(ProgressStage.Scanning, skipStageProcessing: false);
			var systemId = InventoryDomain.GetSystemIdFromInventory(_appName, _proxy, cancellationToken);
		    if (string.IsNullOrEmpty(systemId))
		    {
			    ExitStage(ProgressStage.Scanning, skipStageProcessing: false);
				throw new Exception("Failed to get system ID from inventory");
		    }

		    AbortIfCanceled(cancellationToken);
		    ExitStage(ProgressStage.Scanning, skipStageProcessing: false);

			//Get the Index catalog
			EnterStage(ProgressStage.Downloading, skipStageProcessing: false);
			var indexCatalog = CatalogDomain.GetIndexCatalog(_appName, _proxy, cancellationToken);
		    if (string.IsNullOrEmpty(indexCatalog))
		    {
				ExitStage(ProgressStage.Downloading, skipStageProcessing: false);
			    throw new Exception("Failed to get index catalog file");
		    }
		    AbortIfCanceled(cancellationToken);

			var pdkCatalog = CatalogDomain.GetCatalogInformationFromIndexCatalog(indexCatalog, _appName, _proxy, cancellationToken, isIndexCatalogIn5Format: false);

			if (pdkCatalog == null)
		    {
				ExitStage(ProgressStage.Downloading, skipStageProcessing: false);
			    throw new Exception("Failed to get catalog information form index catalog file");
			}
		    AbortIfCanceled(cancellationToken);
			ExitStage(ProgressStage.Downloading, skipStageProcessing: false);

			return pdkCatalog.SystemIds.Contains(systemId);
	    }
		
		protected void ArchiveInventoryXmlFile()
		{
			InventoryDomain.ArchiveInventoryXmlFile();
		}

		/// <summary>
		/// Logs the list numbered from 1. A null list and an empty one both log zero updates.
		/// </summary>
		protected void LogPdkUpdatesList(IReadOnlyList<TorritixUpdatePackageInfo> updates)
		{
			if (updates == null || !updates.Any())
			{
				Logger.Info($"Returning [0] updates");
				return;
			}

			Logger.Info($"Returning the following [{updates.Count}] updates:");
			for (int i = 0; i < updates.Count; i++)
			{
				Logger.Info(
					$"[{i + 1}] {updates[i].ReleaseId}, {updates[i].Name}, {updates[i].VendorVersion}");
			}
		}
		protected void LogIsvUpdatesList(IReadOnlyList<IsvDevice> updates)
		{
			if (updates == null || !updates.Any())
			{
				Logger.Info($"Returning [0] updates");
				return;
			}

			Logger.Info($"Returning the following [{updates.Count}] updates:");
			for (int i = 0; i < updates.Count; i++)
			{
				Logger.Info($"[{i + 1}] {updates[i].ComponentId}, {updates[i].Name}");
			}
		}
		/// <summary>
		/// Values written as the Status property of install activity entries.
		/// </summary>
		private enum InstallStatusEnum
		{
			Success,
			Failed
		}

		/// <summary>
		/// Values written as the Reboot property of install activity entries.
		/// </summary>
		private enum RebootRequiredEnum
		{
			Yes,
			No
		}
	}
}
