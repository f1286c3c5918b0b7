using UnityEngine;

namespace PP
{
    /// <summary>
    /// Consts define for Phantom Particle.
    /// </summary>
    public static class PPCONST
    {
        public const string SYSTEM_VERSION = "1.0.3";
        public const string WEBSITE = "http://phantomparticle.org/";
        public const string FORUM = "http://phantomparticle.org/forums/forum/phantom-particle/";

        ///config save key
        public const string CFG_AUTOUPDATE = "ppconfig_autoupdate";
        /// <summary>
        /// Setting key names; changing them makes settings already saved under the old names
        /// unreadable.
        /// </summary>
        public const string CFG_SHOWSTAT = "ppconfig_showstat";
        public const string CFG_AUTORESET = "ppconfig_autoreset";
        public const string CFG_LANGUAGE = "ppconfig_language";
        public const string CFG_SHOWHELP = "ppconfig_showhelp";

        ///Shader Caster.
        public const string SHADER_ADV_CATEGORY = "PP/ADV";
        /// <summary>
        /// Shader names are looked up by these exact paths, so they must match the shader files.
        /// </summary>
        public const string SHADER_DISSOLVE = "PP/ADV/dissolve";
        public const string SHADER_MASK = "PP/ADV/mask";
        public const string SHADER_MASK_BLEND = "PP/ADV/mask_blend";
        public const string SHADER_DISPLACEMENT = "PP/ADV/displacement";
        public const string SHADER_DISPLACEMENT_BLEND = "PP/ADV/displacement_blend";
        public const string SHADER_LIGHTNING_BLEND = "PP/ADV/lightning_blend";

        /// <summary>
        /// Always use mesh object despite not Unity Pro?
        /// </summary>
        public static bool ForceUseMeshObject = false;
        /// <summary>
        /// Runtime switches, changed where they are used; these values are only the defaults.
        /// </summary>
        public static bool IsTrailVersion = false;

        /// <summary>
        /// Destroy editor mesh after each play.
        /// </summary>
        public static bool DestroyEditorMesh = true;
    }   
}
