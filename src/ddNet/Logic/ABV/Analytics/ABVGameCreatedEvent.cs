using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;

namespace ddNet.Logic.ABV.Analytics
{
    /// <summary>
    /// Analytics event of a game started on this device (WebServiceHelper.ApiCall posts it to
    /// api/ABVGameCreatedEvent): its kind, the add-ons and buildings in play, and where it was
    /// started.
    /// </summary>
    public class ABVGameCreatedEvent
    {
        public GameType GameType { get; set; }

        /// <summary>The expansion buildings in play, by BuildingType name.</summary>
        public List<string> ChosenBuildings { get; set; }

        public bool Expansion1 { get; set; }

        public bool Expansion2 { get; set; }

        /// <summary>The English name of the device's culture.</summary>
        public string Country { get; set; }

        /// <summary>The device's analytics id (AnalyticsManager.GetDeviceId).</summary>
        public Guid DeviceId { get; set; }
    }
}
