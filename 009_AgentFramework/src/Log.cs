/*
 * Thin wrapper over System.Diagnostics.Trace that writes each line under the category given to the
 * constructor, with "warning: " or "error: " in front of warnings and errors. The overloads that
 * take args pass the message through String.Format, so literal braces in it must be doubled.
 */
using System;
using System.Diagnostics;

namespace AgentFramework
{
    public class Log
    {
        private string cat;
        public Log(string source) {
            cat = source;
        }

        public void Info(string message)
        {
            Trace.WriteLine(message, cat);
        }

        public void Warning(string message)
        {
            Trace.WriteLine("warning: "+message, cat);
        }

        public void Error(string message)
        {
            Trace.WriteLine("error: " + message, cat);
        }

        public void Info(string message, params object[] args)
        {
            Trace.WriteLine(String.Format(message, args), cat);
        }

        public void Warning(string message, params object[] args)
        {
            Trace.WriteLine(String.Format("warning: " + message, args), cat);
        }

        public void Error(string message, params object[] args)
        {
            Trace.WriteLine(String.Format("error: " + message, args), cat);
        }
    }
}
