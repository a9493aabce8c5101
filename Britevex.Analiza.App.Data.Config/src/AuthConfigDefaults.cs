/*
 * Builds one case-insensitive lookup of authentication settings for four environments, with each
 * key formed as "AuthConfig:{environment}:{setting}". Each environment method creates its own
 * dictionary holding the same seven setting names, and stores each value as a prefixed encoded
 * string that is passed through here unchanged, never decoded. GetAll creates an empty dictionary
 * and merges the DEV, SQA, PROD and SEC sets into it in that order. Nothing is cached, so every
 * call rebuilds all the dictionaries from the literals.
 */
using System;
using System.Collections.Generic;
using Britevex.Analiza.App.Data.Config.Extensions;

namespace Britevex.Analiza.App.Data.Config.Defaults;

public class AuthConfigDefaults
{
    /// <summary>
    /// Joins the fixed root, the environment and the setting name with colons, so ("ClientId",
    /// "DEV") yields "AuthConfig:DEV:ClientId"; the environment segment is what keeps the same
    /// setting name distinct across the four sets.
    /// </summary>
    private static string GetName(string settingName, string environment)
    {
        var name = $"{"AuthConfig"}:{environment}:{settingName}";
        return name;
    }

    /// <summary>
    /// The collection initializer calls Add for each pair, so giving two entries the same key, even
    /// one differing only in case, throws ArgumentException when this method runs rather than
    /// silently overwriting.
    /// </summary>
    private static Dictionary<string, string> GetDevSettings()
    {
        // OrdinalIgnoreCase lets a lookup of "authconfig:dev:clientid" find the
        // "AuthConfig:DEV:ClientId" entry, and it also makes case-only variants of a key count as
        // duplicates.
        Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {
                GetName("ClientId", "DEV"),
                "CipherAnaliza:W9Xxg52HzqIvU/PyEJj9SX5CfbDWbulTEf2n/NZMkjwC2tKwXH5WaMt9pVAcfXWS"
            },
            {
                GetName("ClientSecret", "DEV"),
                "CipherAnaliza:PohY6qqgsoxVyUHxMZXBVghTPmPdTBp4y7P0Z2mv3eB8cxfEn7Xlt0yuBvRDj9cS"
            },
            {
                GetName("AuthoritySignUpSignInEnpoint", "DEV"),
                "CipherAnaliza:6juK10LG+LCzha2TJGkntxETutqxE6ma2fPu3TmA0URqqd4is05SMQKavzG10lAvoB92n8yod1SMv2j7uU19GWPpAHy0lKSz3vTzAe7/z7vLstsH4vN/B3K7CIqrCc3qDmBodHFdGGHPRT17ZqwffQ=="

            },
            {
                GetName("GetTokenEnpoint", "DEV"),
                "CipherAnaliza:6juK10LG+LCzha2TJGkntxETutqxE6ma2fPu3TmA0URqqd4is05SMQKavzG10lAvoB92n8yod1SMv2j7uU19GRmc1T57d7Eo4f6+kPMU+5MUmgvqhDAPl+0iF25jUxXuPmu6dVeWWpjplGUEGJYliA=="
            },
            {
                GetName("RedirectUrl", "DEV"),
                "CipherAnaliza:OgTPojC13flc/Iend5hkmEUl4HFUnB2h5eXPPWGBoWo="
            },
            {
                GetName("EndSessionEndpoint", "DEV"),
                "CipherAnaliza:6juK10LG+LCzha2TJGkntxETutqxE6ma2fPu3TmA0URqqd4is05SMQKavzG10lAvoB92n8yod1SMv2j7uU19GS4adgQAQbvhR5LhBWLVY5WmPoabhGgI+OK8TEeSrt2oqNbQFWSOLKCwoQqeYNjAYg=="
            },
            {
                GetName("RecoveryPasswordEndpoint", "DEV"),
                "CipherAnaliza:6juK10LG+LCzha2TJGkntxETutqxE6ma2fPu3TmA0URqqd4is05SMQKavzG10lAvoB92n8yod1SMv2j7uU19GWPpAHy0lKSz3vTzAe7/z7twDBA5Dj5zT0sW8j40iifvBm/BobbH5RliyGt12GV7YA=="
            }
        };
        // A new dictionary is built on every call, so a caller that changes the result cannot
        // affect what later calls return.
        return values;
    }

    /// <summary>
    /// Uses the same seven setting names as DEV, with only the environment segment changed to SQA,
    /// so each key here stays distinct from its DEV counterpart.
    /// </summary>
    private static Dictionary<string, string> GetSqaSettings()
    {
        // The comparer and the Add semantics are the same as in the DEV set, so any new setting
        // must have a key unique within this initializer, ignoring case.
        Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {
                GetName("ClientId", "SQA"),
                "CipherAnaliza:W9Xxg52HzqIvU/PyEJj9SX5CfbDWbulTEf2n/NZMkjwC2tKwXH5WaMt9pVAcfXWS"
            },
            {
                GetName("ClientSecret", "SQA"),
                "CipherAnaliza:L8uvQ+vleyvEYkjWvtRgoxickw9CsVxz+JGe8sB+qy/3DPyLkYWOGYIKYv5wfGsL"
            },
            {
                GetName("AuthoritySignUpSignInEnpoint", "SQA"),
                "CipherAnaliza:6juK10LG+LCzha2TJGkntxETutqxE6ma2fPu3TmA0URqqd4is05SMQKavzG10lAvoB92n8yod1SMv2j7uU19GWPpAHy0lKSz3vTzAe7/z7vLstsH4vN/B3K7CIqrCc3qDmBodHFdGGHPRT17ZqwffQ=="

            },
            {
                GetName("GetTokenEnpoint", "SQA"),
                "CipherAnaliza:6juK10LG+LCzha2TJGkntxETutqxE6ma2fPu3TmA0URqqd4is05SMQKavzG10lAvoB92n8yod1SMv2j7uU19GRmc1T57d7Eo4f6+kPMU+5MUmgvqhDAPl+0iF25jUxXuPmu6dVeWWpjplGUEGJYliA=="
            },
            {
                GetName("RedirectUrl", "SQA"),
                "CipherAnaliza:OgTPojC13flc/Iend5hkmEUl4HFUnB2h5eXPPWGBoWo="
            },
            {
                GetName("EndSessionEndpoint", "SQA"),
                "CipherAnaliza:6juK10LG+LCzha2TJGkntxETutqxE6ma2fPu3TmA0URqqd4is05SMQKavzG10lAvoB92n8yod1SMv2j7uU19GS4adgQAQbvhR5LhBWLVY5WmPoabhGgI+OK8TEeSrt2oqNbQFWSOLKCwoQqeYNjAYg=="
            },
            {
                GetName("RecoveryPasswordEndpoint", "SQA"),
                "CipherAnaliza:6juK10LG+LCzha2TJGkntxETutqxE6ma2fPu3TmA0URqqd4is05SMQKavzG10lAvoB92n8yod1SMv2j7uU19GWPpAHy0lKSz3vTzAe7/z7twDBA5Dj5zT0sW8j40iifvBm/BobbH5RliyGt12GV7YA=="
             }
        };
        return values;
    }

    /// <summary>
    /// Holds the PROD values under the same seven setting names; a setting added to one environment
    /// is not mirrored into the others, so it has to be added to each method separately.
    /// </summary>
    private static Dictionary<string, string> GetProdSettings()
    {
        Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {
                GetName("ClientId", "PROD"),
                "CipherAnaliza:RmJPzgiagzc8OSlP7KPvJKrxyvkhHh1aoqHUU6FRyAdqZWRwf4LLcgxaVbJu4SrH"
            },
            {
                GetName("ClientSecret", "PROD"),
                "CipherAnaliza:R7TkqF7re44jKSA7tEOFCK6xWCJar70w0udK8+lr4kQRW6rkxbVBOftB5z88H90O"
             },
            {
                GetName("AuthoritySignUpSignInEnpoint", "PROD"),
                "CipherAnaliza:G/7EVjRGbgX1n6TMcwHw3XKuzteOhknQwppgDoYJQn4GHq3cHkNlnF5S1rKDUewxmPvg3nmGkSuEqR9vl6D7mNrP1KrTECztk+T4zHj6bJ8mhHJBQhw8Ai9S22YkMU+Gt5URMqhSKAMLzr8aFnLG1g=="

            },
            {
                GetName("GetTokenEnpoint", "PROD"),
                "CipherAnaliza:G/7EVjRGbgX1n6TMcwHw3XKuzteOhknQwppgDoYJQn4GHq3cHkNlnF5S1rKDUewxmPvg3nmGkSuEqR9vl6D7mCOlWGSFU7cBHB9gL+P4rbzpQZkAbtTEAVgt0GaSJLs2"
            },
            {
                GetName("RedirectUrl", "PROD"),
                "CipherAnaliza:OgTPojC13flc/Iend5hkmEUl4HFUnB2h5eXPPWGBoWo="
            },
            {
                GetName("EndSessionEndpoint", "PROD"),
                "CipherAnaliza:G/7EVjRGbgX1n6TMcwHw3XKuzteOhknQwppgDoYJQn4GHq3cHkNlnF5S1rKDUewxmPvg3nmGkSuEqR9vl6D7mLlRxa5heFC22lrLm9phnwWRtKUaRE/xW/njBGCBV6ou"
            },
            {
                GetName("RecoveryPasswordEndpoint", "PROD"),
                "CipherAnaliza:G/7EVjRGbgX1n6TMcwHw3XKuzteOhknQwppgDoYJQn4GHq3cHkNlnF5S1rKDUewxmPvg3nmGkSuEqR9vl6D7mBFpHuUfy+rJ/J9nhDQjtFADPQ8mdcwEKcCHWyV/RrYcRnmjgM1XZ1xv89nFwhnrrQ=="
            }
        };
        return values;

    }

    /// <summary>
    /// Holds the SEC values under the same seven setting names and key shape as the other
    /// environment sets.
    /// </summary>
    private static Dictionary<string, string> GetSecSettings()
    {
        Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {
                GetName("ClientId", "SEC"),
                "CipherAnaliza:xHG7NwQcnDSHeOVt96TYf31tXOTA8uRpBgfWw6CrDxeCeJ1OSpJg0HYYFREA4fmh"
            },
            {
                GetName("ClientSecret", "SEC"),
                "CipherAnaliza:+jZEYrgVwGkFXpmjUFHpKudo+P+jNMMu44/2tjVuBC+ZeZ9zsQF3mOepBkP7gLd6"
            },
            {
                GetName("AuthoritySignUpSignInEnpoint", "SEC"),
                "CipherAnaliza:07qu9wiIsuXelRqn+7LyOIwwyHY9VxHkPeNf0ZrFabd7RzNLGgWhmXTaBaoC5RPsN7uEa6EkKNcZEISNjvqsw8eX2/a9pdeUaxnFbRLqSP6PPm5XQkMkEX9yVRsefnhQOlc2whlUD0R2EtqSK4ROug=="

            },
            {
                GetName("GetTokenEnpoint", "SEC"),
                "CipherAnaliza:07qu9wiIsuXelRqn+7LyOIwwyHY9VxHkPeNf0ZrFabd7RzNLGgWhmXTaBaoC5RPsN7uEa6EkKNcZEISNjvqsw9RWddbIO9LIlymu7PoY9WtqPCVFN66Ri73wfAKuOiGazbdGGcrh4nDrlgwRwhpBsw=="
            },
            {
                GetName("RedirectUrl", "SEC"),
                "CipherAnaliza:OgTPojC13flc/Iend5hkmEUl4HFUnB2h5eXPPWGBoWo="
            },
            {
                GetName("EndSessionEndpoint", "SEC"),
                 "CipherAnaliza:07qu9wiIsuXelRqn+7LyOIwwyHY9VxHkPeNf0ZrFabd7RzNLGgWhmXTaBaoC5RPsN7uEa6EkKNcZEISNjvqsw2Kbz+5I0aFAXJBUrVyx5bdZaBLmEiJbZ8CTyxbARlLV/BmGyboyvKaHdMZh6QC8vA=="
            },
            {
                GetName("RecoveryPasswordEndpoint", "SEC"),
                "CipherAnaliza:07qu9wiIsuXelRqn+7LyOIwwyHY9VxHkPeNf0ZrFabd7RzNLGgWhmXTaBaoC5RPsN7uEa6EkKNcZEISNjvqsw8eX2/a9pdeUaxnFbRLqSP4SK1uIKeD+Y47C+s17vAVZr6eCLEEaOepnVv8zI/XcYQ=="
             }
        };
        return values;
    }

    /// <summary>
    /// Combines the four environment sets into one dictionary, so a caller can read any
    /// environment's setting by its full key.
    /// </summary>
    public static Dictionary<string, string> GetAll()
    {
        // The target gets its own case-insensitive comparer because the comparers of the source
        // dictionaries do not carry over to a new dictionary, so lookups on the combined result
        // ignore case only through this setting.
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // The merge order is DEV, SQA, PROD, then SEC. Because every key includes its environment
        // segment, the four sets share no key, so no entry from one set collides with an entry
        // from another.
        values.Merge(GetDevSettings());
        values.Merge(GetSqaSettings());
        values.Merge(GetProdSettings());
        values.Merge(GetSecSettings());
        // The caller receives a freshly built dictionary on each call, independent of the ones
        // returned earlier.
        return values;
    }
}
