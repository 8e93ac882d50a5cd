/*
 * A singleton that writes timestamped, level-tagged lines to game.log in the working directory,
 * replacing the old file on first use. Lower level numbers are more severe, and any message above
 * MaxLevel is dropped. If the writer has been disposed, it reopens the file in append mode and
 * retries.
 */
using System;
using System.IO;

namespace Abduction
{
	/// <summary>
	/// Logger.  Singleton.
	/// </summary>
	public class Logger
	{
		private static Logger self;
		public enum Level {
			ERROR=0,
			WARNING=1,
			DEBUG=2,
			NOTICE=3,
			INFO=4
		};
		
		private StreamWriter sw;
		
		private Level max = Level.INFO;

		private Logger()
		{
			// false truncates any existing game.log.
			sw = new StreamWriter("game.log", false);
		}
		
		public static Logger GetReference ()
		{
			if(self == null)
			{
				self = new Logger();
			}
			
			return self;
		}
		
		public Level MaxLevel
		{
			get
			{
				return max;
			}
			set
			{
				this.max = value;
			}
		}
		
		public void Write(Level level, String format, params Object[] arg)
		{
			try
			{
				// Example: with max at NOTICE (3), INFO (4) is dropped while DEBUG (2) and ERROR
				// (0) are written.
				if(level <= max)
				{
					// The timestamp and level are prepended to the format before the arguments are
					// filled in.
					sw.WriteLine(DateTime.Now.ToString ("HH:mm:ss.fff") + " [" + level + "] " + format, arg);
					sw.Flush();
				}
			} catch (ObjectDisposedException)
			{
				// Reopens in append mode so earlier lines survive, then retries the same message.
				sw = new StreamWriter("game.log", true);
				Write(level, format, arg);
			}
		}
		
		public void Write(Level level, String format)
		{
			try
			{
				if(level <= max)
				{
					// With no arguments, the text is written as is, so braces need no escaping.
					sw.WriteLine(DateTime.Now.ToString ("HH:mm:ss.fff") + " [" + level + "] " + format);
					sw.Flush();
				}
			} catch (ObjectDisposedException)
			{
				sw = new StreamWriter("game.log", true);
				Write(level, format);
			}
		}
	}
}
