/*
 * Lazily creates one ResourceManager for this assembly under a decoded base name and caches it. It
 * also holds a culture that callers can set and read back.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;

#pragma warning disable 1591

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class Resources2 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources2() {
        }
        
        internal static global::System.Resources.ResourceManager GetResourceManager() {
            if (object.ReferenceEquals(resourceMan, null)) {
                // The manager is built on the first call and reused on every later call.
                resourceMan = new global::System.Resources.ResourceManager(StringDecoder.Decode(1912892369), typeof(Resources2).Assembly);
            }
            return resourceMan;
        }
        
        internal static global::System.Globalization.CultureInfo GetCulture() {
            // This returns null until SetCulture has been called.
            return resourceCulture;
        }
        

        internal static void SetCulture(global::System.Globalization.CultureInfo culture) {
            resourceCulture = culture;
        }
    }
