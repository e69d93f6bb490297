/*
 * Registers a Smart Client side panel that hands out a new WPF control on each request. Its id
 * comes from the shared definitions, and it asks to be placed only in the built-in live workspace
 * while that workspace is in its normal state.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace Probe.Client
{
    public class ProbeSidePanelPlugin : SidePanelPlugin
    {
        public override void Init()
        {
        }

        public override void Close()
        {
        }

        public override SidePanelWpfUserControl GenerateWpfUserControl()
        {
            return new ProbeSidePanelWpfUserControl();
        }

        public override Guid Id { get { return ProbeCommonDefinitions.UI_SidePanel; } }

        public override string Name { get { return "Probe Side panel"; } }

        /// <summary>
        /// The list is rebuilt on every read. It holds one placement, so the panel is not offered
        /// for other workspaces or other workspace states.
        /// </summary>
        public override List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions
        {
            get {
                return new List<SidePanelPlaceDefinition>
                {
                    new SidePanelPlaceDefinition
                    {
                        WorkSpaceId = ClientControl.LiveBuildInWorkSpaceId,
                        WorkSpaceStates = new List<WorkSpaceState>{ WorkSpaceState.Normal }
                    }
                };
            }
        }
    }
}
