namespace Torritix.Obviria.Execution
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading.Tasks;
    using Torritix.Obviria.Logger;

    /// <summary>How a started program ended.</summary>
    public enum ExecutionStatus
    {
        /// <summary>The program ran to its exit; see <see cref="IExecutionOperation.ExitCode"/>.</summary>
        Completed,

        /// <summary>The program could not be started.</summary>
        Failed,
    }

    /// <summary>A program to run.</summary>
    public interface IExecutionOperation
    {
        /// <summary>Gets the program's exit code once it has ended; -1 before that.</summary>
        int ExitCode { get; }

        /// <summary>Runs the program to its exit; throws when it cannot be started.</summary>
        void Start();

        /// <summary>Runs the program to its exit on another thread.</summary>
        Task<ExecutionStatus> StartAsync();
    }

    /// <summary>Creates the programs to run.</summary>
    public static class ExecutionFactory
    {
        /// <summary>Creates a run of <paramref name="fileName"/>; with <paramref name="redirectOutput"/> its output goes to the service log, with <paramref name="ensureCanonicalization"/> the file name is made a full path.</summary>
        public static IExecutionOperation CreateExecution(string fileName, string arguments, bool redirectOutput = false, bool ensureCanonicalization = false, string workingDirectory = null)
        {
            return new ProcessExecution(ensureCanonicalization ? Path.GetFullPath(fileName) : fileName, arguments, redirectOutput, workingDirectory);
        }

        private sealed class ProcessExecution : IExecutionOperation
        {
            private static readonly ILog Logger = LogManager.GetLogger(typeof(ProcessExecution));
            private readonly ProcessStartInfo _startInfo;

            public ProcessExecution(string fileName, string arguments, bool redirectOutput, string workingDirectory)
            {
                _startInfo = new ProcessStartInfo(fileName, arguments ?? string.Empty)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = redirectOutput,
                    RedirectStandardError = redirectOutput,
                    WorkingDirectory = workingDirectory ?? string.Empty,
                };
            }

            public int ExitCode { get; private set; } = -1;

            public void Start()
            {
                using (var process = new Process { StartInfo = _startInfo })
                {
                    DataReceivedEventHandler log = (sender, e) =>
                    {
                        if (e.Data != null)
                        {
                            Logger.Debug($"[{Path.GetFileName(_startInfo.FileName)}] {e.Data}");
                        }
                    };
                    process.OutputDataReceived += log;
                    process.ErrorDataReceived += log;
                    process.Start();
                    if (_startInfo.RedirectStandardOutput)
                    {
                        process.BeginOutputReadLine();
                        process.BeginErrorReadLine();
                    }

                    process.WaitForExit();
                    this.ExitCode = process.ExitCode;
                }
            }

            public Task<ExecutionStatus> StartAsync()
            {
                return Task.Run(() =>
                {
                    try
                    {
                        this.Start();
                        return ExecutionStatus.Completed;
                    }
                    catch (Exception exception)
                    {
                        Logger.Error($"Cannot run '{_startInfo.FileName}'", exception);
                        return ExecutionStatus.Failed;
                    }
                });
            }
        }
    }
}
