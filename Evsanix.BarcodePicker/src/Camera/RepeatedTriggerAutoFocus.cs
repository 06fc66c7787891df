/*
 * Keeps the camera focused by running focusTimerProc from m_timer, which must run on the GUI
 * thread. Start always begins in manual mode, where every timer call triggers a single FocusAsync
 * pass. If that call throws, the code switches to continuous mode, stops the timer and, in the
 * same call, sets the best supported focus preset. If no preset can be read or applied, it moves
 * to NoneWorked and later calls do nothing. The chosen preset is cached in bestPreset and stays
 * set across Stop and Start.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Media.Devices;

/*
 * Simple camera autofocus handler: based on a continuous loop.
 */
namespace Evsanix.BarcodePicker.Camera
{
    class RepeatedTriggerAutoFocus : iFocusControl
    {
        /// <summary>
        /// Used only by the one-argument constructor.
        /// </summary>
        static readonly TimeSpan kAutoFocusInterval = TimeSpan.FromMilliseconds(1500);
        VideoDeviceController m_controller;
        readonly AsyncTimer m_timer;

        /// <summary>
        /// The first entry found in SupportedPresets wins, so a device that supports Auto and
        /// AutoNormal gets Auto.
        /// </summary>
        static readonly FocusPreset[] focusModesPreference = new[]
        {
            FocusPreset.AutoMacro,
            FocusPreset.Auto,
            FocusPreset.AutoNormal,
        };

        /// <summary>
        /// In NoneWorked neither branch of focusTimerProc runs, so a call does nothing.
        /// </summary>
        eFocusMethod m_method;

        enum eFocusMethod : byte
        {
            PeriodicManual,
            ContinuousAF,
            NoneWorked,
        }

        FocusPreset? bestPreset;

        public RepeatedTriggerAutoFocus(VideoDeviceController videoDevice, TimeSpan autoFocusInterval)
        {
            this.m_controller = videoDevice;
            this.m_timer = new AsyncTimer(autoFocusInterval, focusTimerProc);
        }

        public RepeatedTriggerAutoFocus(VideoDeviceController videoDevice)
            : this(videoDevice, kAutoFocusInterval)
        {
        }

        /// <summary>
        /// Resetting to PeriodicManual means manual focus is tried again even after an earlier run
        /// fell back.
        /// </summary>
        public override void Start()
        {
            if (this.m_timer.IsRunning)
                return;
            this.m_method = eFocusMethod.PeriodicManual;
            this.m_timer.Start();
        }

        public override void Stop()
        {
            if (!this.m_timer.IsRunning)
                return;
            this.m_timer.Stop();
        }

        private async Task focusTimerProc(System.Threading.CancellationToken cancelToken)
        {
            if (!@global.isOnGuiThread())
                throw new Exception("The AF should run on the GUI thread.");

            var fc = this.m_controller.FocusControl;
            if (this.m_method == eFocusMethod.PeriodicManual)
            {
                // Do manual AF - we may not have continuous AF modes supported
                try
                {
                    // On success the call returns, so the state stays manual and the next timer
                    // call focuses again.
                    await fc.FocusAsync();

                    return;
                }
                catch (Exception ex)
                {
                    Evsanix.Recognition.Logger.logWarning(ex, "FocusControl.FocusAsync failed");
                }

                // The method failed: we stop manual AF and try an auto AF mode.
                this.m_method = eFocusMethod.ContinuousAF;
                // The timer is stopped from inside its own callback, and control falls through to
                // the ContinuousAF block below.
                this.m_timer.Stop();
            }

            if (this.m_method == eFocusMethod.ContinuousAF)
            {
                if (!this.bestPreset.HasValue)
                {
                    HashSet<FocusPreset> avail;
                    try
                    {
                        // Any exception here is treated the same as having no usable preset.
                        avail = new HashSet<FocusPreset>(fc.SupportedPresets);
                    }
                    catch (Exception)
                    {
                        this.m_method = eFocusMethod.NoneWorked;
                        Recognition.Logger.warning("Focus failed: no suitable AF method found");
                        return;
                    }
                    foreach (var pref in focusModesPreference)
                    {
                        if (avail.Contains(pref))
                        {
                            this.bestPreset = pref;
                            break;
                        }
                    }

                    if (!this.bestPreset.HasValue)
                    {
                        this.m_method = eFocusMethod.NoneWorked;
                        Recognition.Logger.warning("Focus failed: no suitable AF method found");
                        return;
                    }
                }

                // If the device already uses the chosen preset, nothing is set and the state stays
                // ContinuousAF.
                if (fc.Preset != this.bestPreset.Value)
                {
                    try
                    {
                        // The false argument is completeBeforeFocus, so the call does not wait for
                        // a focus pass to finish.
                        await fc.SetPresetAsync(this.bestPreset.Value, false);

                        return;
                    }
                    catch (Exception ex)
                    {
                        Evsanix.Recognition.Logger.logWarning(ex, "FocusControl.SetPresetAsync failed");
                    }

                    // Reached only when SetPresetAsync threw.
                    this.m_method = eFocusMethod.NoneWorked;
                }
            }
        }
    }
}
