using System;
using System.Diagnostics;
using System.Reflection;

namespace Abduction {
         /// <summary>
         /// Entry point: runs the game only when no other copy of the same executable is running.
         /// </summary>
         public sealed class GameMain {
                public static int Main(String[] argv) {
		/* if an instance is already running, we shouldn't start another */
                if (CheckInstance() == null) {
                        Game game = Game.GetReference();
    		        // Messages below WARNING are dropped for normal runs; set after Game's constructor,
    		        // which logs everything by default.
    		        Logger.GetReference().MaxLevel = Logger.Level.WARNING;
                        game.Run();
		}
		
		return 0;
	        }

		/// <summary>
		/// Returns another process with the same name and module path, or null when there is none.
		/// </summary>
		public static Process CheckInstance() {
			Process me = Process.GetCurrentProcess();
			Process[] instances = Process.GetProcessesByName(me.ProcessName);
			foreach (Process test in instances) {
				if (test.Id != me.Id) {
		                	if (
		                		Assembly.GetExecutingAssembly().Location.Replace("/", "\\") ==
		                		test.MainModule.FileName
						)
							return test;
				}
			}
			
			return null;
	        }
	} /* end GameMain */
}
