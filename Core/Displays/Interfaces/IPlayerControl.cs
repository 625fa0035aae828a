/*
 * Contract for a player control. It exposes events for playback, stepping, seeking, zoom,
 * brightness, snapshot, equirectangle saving, render-mode, view-mode and camera-configuration
 * actions. It also has methods that callers use to push images, the video index and range, status
 * readings and button styles into the control. Events report the user's actions outward, and the
 * methods carry state back in.
 */
using Core.Models.Types;
using Core.Utils.Types;
using Core.Views.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Core.Displays.Interfaces {
    public interface IPlayerControl {
        /// <summary>
        /// Handlers can add items to the Items list of the event arguments, which start with an
        /// empty list.
        /// </summary>
        event EventHandler<InjectToolStripMenuItemsEventArgs> InjectToolStripMenuItems;
        event EventHandler<ToolStripToggledEventArgs> ToolStripToggled;
        event PlayDelegate PlayEvent;
        event PlaySpeedDelegate PlaySpeedEvent;
        event GotoEndDelegate GotoEndEvent;
        event GotoStartDelegate GotoStartEvent;
        event HomeDelegate HomeEvent;
        event PauseDelegate PauseEvent;
        event ReversePlayDelegate ReversePlayEvent;
        event StepBackDelegate StepBackEvent;
        event StepForwardDelegate StepForwardEvent;
        event EventHandler RewindEvent;
        event EventHandler FastForwardEvent;
        event VideoIndexChangedDelegate VideoIndexChangedEvent;
        event ViewModeChangedDelegate ViewModeChangedEvent;
        event ZoomInDelegate ZoomInEvent;
        event ZoomOutDelegate ZoomOutEvent;
        event BrightnessChangedDelegate BrightnessChangedEvent;
        event GotoFrameDelegate GotoFrameEvent;
        event TakeSnapShotDelegate TakeSnapShotEvent;
        event SaveEquirectangleDelegate SaveEquirectangleEvent;
        event RenderModeChangedDelegate RenderModeChangedEvent;
        event LoadCameraServerConfigDelegate LoadCameraServerConfigEvent;
        IView View { get; }

        /// <summary>
        /// Supplies one image of type LordeTec for the camera identified by camID.
        /// </summary>
        void NewImage(int camID, LordeTec image);

        void SetVideoIndex(long index);

        void SetVideoRange(long range);

        /// <summary>
        /// Takes position, travel time, frame number, NMEA text, orientation angles and a map of
        /// errors keyed by integer.
        /// </summary>
        void UpdateStatusStrip(double latitude, double longitude, double altitude, DateTime travelDate, int frameNr, string nmea, double roll, double pitch, double yaw, Dictionary<int, string> errors);

        void EnablePlayControlButtons(bool enable);

        void EnableButtonStatus4LiveStreamMode(bool enable);

        /// <summary>
        /// This parameterless overload sits beside the overload below, which takes a
        /// CameraServerConfiguration.
        /// </summary>
        void RefreshDisplay();

        void Close();

        void RefreshDisplay(CameraServerConfiguration config);

        bool ShowCameraIndicator { get; set; }

        void PauseButtonStyle();

        void DefaultButtonStyle();

        void PlayButtonStyle();

        void ReversePlayButtonStyle();

        void AddCameraConfigsToSelectView(List<FileInfo> views);

        /// <summary>
        /// Showing takes a position index, while hiding needs only the strip itself.
        /// </summary>
        void ShowToolStrip(ToolStrip toolStrip, int index);

        void HideToolStrip(ToolStrip toolStrip);
    }
}
