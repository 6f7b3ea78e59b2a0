using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using System.Collections.Generic;

namespace DalveVel.Core.Services.Database.Models
{
    /// <summary>
    /// App-wide settings and prompt state. The defaults set here apply to fresh settings.
    /// </summary>
    public class AppSettingsData
    {
        public PromptResponseEnum ShouldShowCarelinePrompt { get; set; }
        public PromptResponseEnum ChooseToReviewAppResponse { get; set; }
        public PromptResponseEnum ChooseNotHappyResponse { get; set; }

        public bool ShouldShowNeedHolderPrompt { get; set; } = true;
        public bool ShouldShowBluetoothPrompt { get; set; } = true;
        
        // Test Day Notification Meta Data
        public int[] TestDayReminderIdentifiers { get; set; } = new int[0];

        public int DayBeforeReminderIdentifier { get; set; } // Only displayed once per cycle on the last day you're off the fertility window

        public int AskWhenCycleNumber { get; set; } = 1; // Default is to ask on first cycle
        public int TestDayLastRequest { get; set; } // month of last request qualifier

        public int TestDayTomorrowLastRequest { get; set; } // month of last request qualifier

        /// <summary>
        /// Has no initialiser, so it stays null until it is assigned.
        /// </summary>
        public List<string> AttemptedConnections { get; set; } // list of attempted connections
    }
}
