/*
 * Shows an exception report and posts it to a remote endpoint on request. The constructor builds
 * the report text from the WMI operating-system properties, the registry name of the first
 * processor, and every exception in the inner-exception chain. Sending wraps RestSharp's callback
 * API in a task and then ends the process.
 */
using System;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using RestSharp;
using System.Windows;

namespace DesktopOrganizer2.View {
    /// <summary>
    ///     Interaktionslogik für SendBugReport.xaml
    /// </summary>
    public partial class SendBugReport
    {
        private readonly Exception _ex;
        public SendBugReport(Exception ex)
        {
            InitializeComponent();
            // Keeps the outermost exception, because the ex parameter is reassigned below while
            // the chain is walked.
            _ex = ex;
            var content = string.Empty;
            // Adding a StringBuilder to a string calls its ToString.
            content += GetOperatingSystemInfo();
            content += GetProcessorInfo() + "\n";
            content += ex.Message + "\n";
            content += ex.StackTrace;
            // Appends each inner exception after a newline, innermost last; an outer exception
            // with one inner exception gives two message and stack-trace blocks.
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                content += "\n";
                content += ex.Message + "\n";
                content += ex.StackTrace;
            }
            exceptionText.Text = content;
        }

        /// <summary>
        /// The process exits with code 1 once the response arrives, whatever its status, or the
        /// request fails.
        /// </summary>
        private async void Send_Click(object sender, RoutedEventArgs e)
        {
            var request = new RestRequest(Method.POST);
            // The report is read back from the text box, so whatever it shows at click time is
            // sent as the body parameter.
            request.AddParameter("body", exceptionText.Text);
            try
            {
                await ExecuteAsync(request);
            }
            finally
            {
                // Because Exit sits in finally, the exception from a failed request is never
                // observed by any handler.
                Environment.Exit(1);
            }
        }

        private StringBuilder GetOperatingSystemInfo()
        {
            var sb = new StringBuilder();
            // Queries WMI for Win32_OperatingSystem and writes each property of each returned
            // object as one Name: Value line; a null value leaves the value part empty.
            using (var searcher = new ManagementObjectSearcher("select * from Win32_OperatingSystem"))
            using (var operatingSystems = searcher.Get())
            foreach (var os in operatingSystems)
            {
                foreach (var property in ((ManagementObject) os).Properties)
                {
                    sb.Append($"{property.Name}: {property.Value} \n");
                }
            }

            return sb;
        }

        private StringBuilder GetProcessorInfo()
        {
            var sb = new StringBuilder();
            // Opens only processor 0, with read-only subtree access; a missing key or a missing
            // ProcessorNameString leaves the builder empty.
            var key = Registry.LocalMachine.OpenSubKey("Hardware\\Description\\System\\CentralProcessor\\0",
                RegistryKeyPermissionCheck.ReadSubTree);
            if (key?.GetValue("ProcessorNameString") != null)
            {
                sb.Append(key.GetValue("ProcessorNameString"));
            }

            return sb;
        }

        public async Task<IRestResponse> ExecuteAsync(IRestRequest request) {
            // Builds a fresh client on each call; the request targets the dot/exception resource
            // under the fixed base address.
            var client = new RestClient();
            request.Resource = "dot/exception";
            client.BaseUrl = new Uri(@"https://vendor.example");
            // Bridges the callback-based ExecuteAsync to an awaitable task; any response that
            // arrives, whatever its HTTP status, completes the task through SetResult.
            var taskCompletionSource = new TaskCompletionSource<IRestResponse>();
            client.ExecuteAsync(request, restResponse => {
                // A transport error fails the task, so the caller's await ends in that case too.
                if (restResponse.ErrorException != null) {
                    const string message = "Error retrieving response.";
                    taskCompletionSource.SetException(new ApplicationException(message, restResponse.ErrorException));
                    return;
                }

                taskCompletionSource.SetResult(restResponse);
            });
            return await taskCompletionSource.Task;
        }
    }
}
