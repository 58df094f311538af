/*
 * Static wrappers that send each named event, with an optional property dictionary, to both
 * Amplitude and Unity Analytics. Every track overload first calls Init if tracking has not
 * started. Init marks tracking as started only when AppModel.AmplitudeId is not empty, so with an
 * empty id each track call runs Init again. The platform property is added only when trackPlatform
 * is set, and it is false here. The instance accessor creates an object, but all tracking goes
 * through the static methods.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class Analytics {
    static bool trackingInitiated = false;
    
    static bool trackingEnabled = true;
    static string trackingPlatform = "debug";
    
    static bool trackPlatform = false;

    #region Singleton Instance

    static Analytics instance;

    public static Analytics Instance {
        get {
            return instance ?? (instance = new Analytics());
        }
    }

    #endregion

    # region Properties

    public static void Init() {
        // The check means a second Init after a successful start does nothing.
        if (trackingInitiated) {
            return;
        }
        
        Amplitude amp = Amplitude.Instance;
        amp.logging = false;
        trackingEnabled = true;

        trackingPlatform = "Android";
        // trackingEnabled was set true just above, so only the id decides whether Amplitude is
        // initialised.
        if (trackingEnabled && AppModel.AmplitudeId != string.Empty) {
            amp.init(AppModel.AmplitudeId);
            trackingInitiated = true;
        }
    }
    
    #endregion
    
    #region Tracking

    /// Simple event tracking

    public static void track(string evt) {
        if (!trackingEnabled) {
            return;
        }

        if (!trackingInitiated) {
            Init();
        }
        
        // A new dictionary is built on each call, so nothing carries over between events.
        Dictionary<string, object> eventProperties = new Dictionary<string, object>();

        if (trackPlatform) {
            eventProperties.Add("platform", trackingPlatform);
        }
        
        Amplitude.Instance.logEvent(evt, eventProperties);
        // The full name is needed because this class is itself called Analytics.
        UnityEngine.Analytics.Analytics.CustomEvent(evt, eventProperties);
    }

    /// Track event with props

    public static void track(string evt, Dictionary<string, object> props) {
        if (!trackingEnabled) {
            return;
        }

        if (!trackingInitiated) {
            Init();
        }

        if (trackPlatform) {
            // This overload adds to the caller's own dictionary. If trackPlatform were on and the
            // dictionary already held a "platform" key, Dictionary.Add would throw
            // ArgumentException.
            props.Add("platform", trackingPlatform);
        }
        
        Amplitude.Instance.logEvent(evt, props);
        UnityEngine.Analytics.Analytics.CustomEvent(evt, props);
    }

    /// Track event with one other parameter

    public static void track(string evt, string label, object val) {
        if (!trackingEnabled) {
            return;
        }

        if (!trackingInitiated) {
            Init();
        }
                
        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        
        if (trackPlatform) {
            eventProperties.Add("platform", trackingPlatform);
        }
        
        // Dictionary.Add throws if label is null, or if it equals "platform" while the platform
        // key was added.
        eventProperties.Add(label, val);
        
        Amplitude.Instance.logEvent(evt, eventProperties);
        UnityEngine.Analytics.Analytics.CustomEvent(evt, eventProperties);        
    }

    /// Track event with two other parameters

    public static void track(string evt, string label1, object val1, string label2, object val2) {
        if (!trackingEnabled) {
            return;
        }

        if (!trackingInitiated) {
            Init();
        }
        
        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
        
        if (trackPlatform) {
            eventProperties.Add("platform", trackingPlatform);
        }
        
        // If label1 and label2 are the same key, the second Add throws ArgumentException before
        // anything is logged.
        eventProperties.Add(label1, val1);
        eventProperties.Add(label2, val2);
        
        Amplitude.Instance.logEvent(evt, eventProperties);
        UnityEngine.Analytics.Analytics.CustomEvent(evt, eventProperties);        
    }

    // event with three other params

    public static void track(string evt, string label1, object val1, string label2, object val2, string label3, object val3) {
        if (!trackingEnabled) {
            return;
        }

        if (!trackingInitiated) {
            Init();
        }
        
        Dictionary<string, object> eventProperties = new Dictionary<string, object>();

        if (trackPlatform) {
            eventProperties.Add("platform", trackingPlatform);
        }
        
        // As with two labels, repeated or null labels throw here before the event is sent.
        eventProperties.Add(label1, val1);
        eventProperties.Add(label2, val2);
        eventProperties.Add(label3, val3);
        
        Amplitude.Instance.logEvent(evt, eventProperties);
        UnityEngine.Analytics.Analytics.CustomEvent(evt, eventProperties);        
    }

    #endregion
}
