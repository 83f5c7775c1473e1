/*
 * Sends reports on to a list of registered reporters. Metrics, log lines and user feedback each go
 * to every reporter in registration order. If one reporter throws, the exception is written to the
 * console and the remaining reporters are still called. ReportFileInfo and UserFeadback carry the
 * feedback content.
 */
using System.Collections.Generic;
using System;
using Nornerio.Bamboo;

namespace Nornerio.Bamboo.UniReport
{
    public class ReportFileInfo
    {
        public byte[] contentBytes;
        public int byteLenth;
        public string fileName;
    }

    public class UserFeadback
    {
        public string contacts;
        public string title;
        public string description;
        public IEnumerable<ReportFileInfo> files;
    }

    public class UniReport : IReporter
    {
        private readonly List<IReporter> _reporters = new List<IReporter>();

        public void Register(IReporter reporter)
        {
            if (_reporters.Contains(reporter))
            {
                // Duplicates are detected with Contains, which uses the reporter's Equals, so
                // registering an equal reporter a second time throws.
                throw new Exception(string.Format("{0} already register", reporter));
            }

            _reporters.Add(reporter);
        }

        public IEnumerable<IReporter> GetReporters()
        {
            // Returns the live list itself, so reporters registered later also appear through this
            // result.
            return _reporters;
        }

        public void Report(IEnumerable<string> hierarchyMetric, float value)
        {
            // List<T>.ForEach is an instance method, so it is chosen here over the extension
            // ForEach.
            _reporters.ForEach(r =>
            {
                try
                {
                    r.Report(hierarchyMetric, value);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            });
        }

        public void Log(string log, Severity severity)
        {
            _reporters.ForEach(r =>
            {
                try
                {
                    r.Log(log, severity);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            });
        }

        public void UserFeedback(UserFeadback feadback)
        {
            _reporters.ForEach(r =>
            {
                try
                {
                    r.UserFeedback(feadback);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            });
        }
    }
}
