using UnityEngine;

/// <summary>
/// Holds only the static lookup. The constructor is never needed to choose a detail level.
/// </summary>
public class AndroidDetailManager
{
    public AndroidDetailManager ()
    {
    }

    /// <summary>
    /// Returns the detail level for the running device. The table is scanned in order, and the
    /// first entry whose model string appears anywhere in SystemInfo.deviceModel decides the
    /// result. If nothing matches, the result is HIGH. The table is rebuilt on every call, so call
    /// this once and keep the result rather than calling it per frame.
    /// </summary>
    public static SceneManager.GameDetailMode GetAndroidDetailMode ()
    {
        // The array length must equal the number of filled entries. Each element is a struct, so
        // an entry that is never filled keeps a null DeviceModel. The Contains call below throws
        // ArgumentNullException for a null argument, so a gap in the table would crash the scan as
        // soon as it reached that slot. When adding or removing devices, change this size to
        // match. An empty DeviceModel would match every device and end the scan at that entry.
        AndroidDetailManager.DeviceProfile[] array = new AndroidDetailManager.DeviceProfile[169];
        // Entries with no DetailMode line keep default(GameDetailMode), which is the enum member
        // with numeric value zero. Only entries that set DetailMode explicitly, such as MEDIUM
        // here, differ from that default.
        // Matching is by substring and the first hit wins, so order matters. An earlier entry
        // whose model string is contained in a later one is found first, so "asus Nexus 7" comes
        // before "Nexus 7", which it contains. Put longer, more specific model strings before the
        // shorter strings they contain.
        array [0].DeviceModel = "asus Nexus 7";
        array [0].DeviceName = "Asus Nexus 7 (2013)";
        array [0].DetailMode = SceneManager.GameDetailMode.MEDIUM;
        array [1].DeviceModel = "Nexus 7";
        array [1].DeviceName = "Asus Nexus 7 (2012)";
        array [2].DeviceModel = "Nexus Player";
        array [2].DeviceName = "Asus Nexus Player";
        array [2].DetailMode = SceneManager.GameDetailMode.MEDIUM;
        array [3].DeviceModel = "Nexus 4";
        array [3].DeviceName = "LGE Nexus 4";
        array [4].DeviceModel = "Nexus 5";
        array [4].DeviceName = "LGE Nexus 5";
        // "DROID RAZR" is a substring of "DROID RAZR HD" further down. A device reporting "DROID
        // RAZR HD" therefore stops at this entry before reaching the HD entry.
        array [5].DeviceModel = "DROID RAZR";
        // DeviceName is used only in the log message. It has no effect on matching or on the
        // chosen level.
        array [5].DeviceName = "Motorola ";
        array [6].DeviceModel = "Motorola RAZR MAXX";
        array [6].DeviceName = "Motorola ";
        array [7].DeviceModel = "DROID RAZR HD";
        array [7].DeviceName = "Motorola DROID RAZR HD";
        array [8].DeviceModel = "RAZR HD";
        array [8].DeviceName = "Motorola DROID RAZR HD";
        array [9].DeviceModel = "XT925";
        array [9].DeviceName = "Motorola DROID RAZR HD";
        array [10].DeviceModel = "XT907";
        array [10].DeviceName = "Motorola DROID RAZR M";
        array [11].DeviceModel = "XT890";
        array [11].DeviceName = "Motorola DROID RAZR i";
        array [12].DeviceModel = "XT1250";
        array [12].DeviceName = "Motorola DROID Turbo";
        array [13].DeviceModel = "XT1254";
        array [13].DeviceName = "Motorola DROID Turbo";
        array [14].DeviceModel = "XT1080";
        array [14].DeviceName = "Motorola Droid MAXX";
        array [14].DetailMode = SceneManager.GameDetailMode.MEDIUM;
        array [15].DeviceModel = "XT1030";
        array [15].DeviceName = "Motorola Droid Mini";
        array [16].DeviceModel = "XT910";
        array [16].DeviceName = "Motorola Droid RAZR";
        array [17].DeviceModel = "201M";
        array [17].DeviceName = "Motorola Droid Razr M";
        // Repeated model strings are harmless. Only the first occurrence can ever match, so a
        // later duplicate's DetailMode is never used.
        array [18].DeviceModel = "RAZR HD";
        array [18].DeviceName = "Motorola MOTOROLA RAZR HD";
        array [19].DeviceModel = "201M";
        array [19].DeviceName = "Motorola MOTOROLA RAZR M";
        array [20].DeviceModel = "XT890";
        array [20].DeviceName = "Motorola MOTOROLA RAZR i";
        array [21].DeviceModel = "DROID RAZR HD";
        array [21].DeviceName = "Motorola Motorola RAZR HD";
        array [22].DeviceModel = "XT907";
        array [22].DeviceName = "Motorola Motorola RAZR M";
        array [23].DeviceModel = "XT885";
        array [23].DeviceName = "Motorola Motorola Razr V";
        array [24].DeviceModel = "XT886";
        array [24].DeviceName = "Motorola Motorola Razr V";
        array [25].DeviceModel = "MZ609";
        array [25].DeviceName = "Motorola Motorola XOOM 2";
        array [26].DeviceModel = "MZ617";
        array [26].DeviceName = "Motorola Motorola XOOM 2";
        array [27].DeviceModel = "Galaxy Nexus";
        array [27].DeviceName = "Samsung Galaxy Nexus";
        array [28].DeviceModel = "Galaxy X";
        array [28].DeviceName = "Samsung Galaxy Nexus";
        array [29].DeviceModel = "Galaxy Nexus";
        array [29].DeviceName = "Samsung Galaxy Nexus";
        array [30].DeviceModel = "Galaxy Nexus";
        array [30].DeviceName = "Samsung Galaxy Nexus";
        array [31].DeviceModel = "SM-P601";
        array [31].DeviceName = "Samsung Galaxy Note 10.1";
        array [32].DeviceModel = "SM-P602";
        array [32].DeviceName = "Samsung Galaxy Note 10.1";
        array [33].DeviceModel = "SM-P605K";
        array [33].DeviceName = "Samsung Galaxy Note 10.1";
        array [34].DeviceModel = "SM-P605L";
        array [34].DeviceName = "Samsung Galaxy Note 10.1";
        array [35].DeviceModel = "SM-P605S";
        array [35].DeviceName = "Samsung Galaxy Note 10.1";
        array [36].DeviceModel = "GT-N8020";
        array [36].DeviceName = "Samsung Galaxy Note 10.1";
        array [37].DeviceModel = "SHV-E230K";
        array [37].DeviceName = "Samsung Galaxy Note 10.1";
        array [38].DeviceModel = "SHV-E230L";
        array [38].DeviceName = "Samsung Galaxy Note 10.1";
        array [39].DeviceModel = "SHV-E230S";
        array [39].DeviceName = "Samsung Galaxy Note 10.1";
        array [40].DeviceModel = "SPH-P600";
        array [40].DeviceName = "Samsung Galaxy Note 10.1";
        array [41].DeviceModel = "SCH-I925U";
        array [41].DeviceName = "Samsung Galaxy Note 10.1";
        array [42].DeviceModel = "SCH-I925";
        array [42].DeviceName = "Samsung Galaxy Note 10.1";
        array [43].DeviceModel = "GT-N8000";
        array [43].DeviceName = "Samsung Galaxy Note 10.1";
        array [44].DeviceModel = "GT-N8005";
        array [44].DeviceName = "Samsung Galaxy Note 10.1";
        array [45].DeviceModel = "SHW-M480K";
        array [45].DeviceName = "Samsung Galaxy Note 10.1";
        array [46].DeviceModel = "GT-N8013";
        array [46].DeviceName = "Samsung Galaxy Note 10.1";
        array [47].DeviceModel = "SHW-M486W";
        array [47].DeviceName = "Samsung Galaxy Note 10.1";
        array [48].DeviceModel = "SHW-M480W";
        array [48].DeviceName = "Samsung Galaxy Note 10.1";
        array [49].DeviceModel = "SHW-M485W";
        array [49].DeviceName = "Samsung Galaxy Note 10.1";
        array [50].DeviceModel = "GT-N8010";
        array [50].DeviceName = "Samsung Galaxy Note 10.1";
        array [51].DeviceModel = "SC-03E";
        array [51].DeviceName = "Samsung Galaxy S3";
        array [52].DeviceModel = "SGH-I748";
        array [52].DeviceName = "Samsung Galaxy S3";
        array [53].DeviceModel = "SHV-E210K";
        array [53].DeviceName = "Samsung Galaxy S3";
        array [54].DeviceModel = "SHV-E210L";
        array [54].DeviceName = "Samsung Galaxy S3";
        array [55].DeviceModel = "SHV-E210S";
        array [55].DeviceName = "Samsung Galaxy S3";
        // Some devices report their model with a "SAMSUNG-" prefix. Because matching is by
        // substring, the unprefixed form such as "SGH-I337M" also matches a reported
        // "SAMSUNG-SGH-I337M". The prefixed form would be needed only to separate it from other
        // models with the same stem.
        array [56].DeviceModel = "SAMSUNG-SGH-I747";
        array [56].DeviceName = "Samsung Galaxy S3";
        array [57].DeviceModel = "SGH-I747M";
        array [57].DeviceName = "Samsung Galaxy S3";
        array [58].DeviceModel = "SGH-T999V";
        array [58].DeviceName = "Samsung Galaxy S3";
        array [59].DeviceModel = "SCH-R530C";
        array [59].DeviceName = "Samsung Galaxy S3";
        array [60].DeviceModel = "Gravity";
        array [60].DeviceName = "Samsung Galaxy S3";
        array [61].DeviceModel = "SC-06D";
        array [61].DeviceName = "Samsung Galaxy S3";
        array [62].DeviceModel = "SGH-T999N";
        array [62].DeviceName = "Samsung Galaxy S3";
        array [63].DeviceModel = "SPH-L710T";
        array [63].DeviceName = "Samsung Galaxy S3";
        array [64].DeviceModel = "SGH-T999L";
        array [64].DeviceName = "Samsung Galaxy S3";
        array [65].DeviceModel = "SCH-R530M";
        array [65].DeviceName = "Samsung Galaxy S3";
        array [66].DeviceModel = "SCH-L710";
        array [66].DeviceName = "Samsung Galaxy S3";
        array [67].DeviceModel = "SPH-L710";
        array [67].DeviceName = "Samsung Galaxy S3";
        array [68].DeviceModel = "SCH-S960L";
        array [68].DeviceName = "Samsung Galaxy S3";
        array [69].DeviceModel = "SCH-S968C";
        array [69].DeviceName = "Samsung Galaxy S3";
        array [70].DeviceModel = "SGH-T999";
        array [70].DeviceName = "Samsung Galaxy S3";
        array [71].DeviceModel = "SCH-R530U";
        array [71].DeviceName = "Samsung Galaxy S3";
        array [72].DeviceModel = "SPH-L710";
        array [72].DeviceName = "Samsung Galaxy S3";
        array [73].DeviceModel = "SCH-I535";
        array [73].DeviceName = "Samsung Galaxy S3";
        array [74].DeviceModel = "SCH-I535PP";
        array [74].DeviceName = "Samsung Galaxy S3";
        array [75].DeviceModel = "SCH-R530X";
        array [75].DeviceName = "Samsung Galaxy S3";
        array [76].DeviceModel = "GT-I9300T";
        array [76].DeviceName = "Samsung Galaxy S3";
        array [77].DeviceModel = "SCH-I939";
        array [77].DeviceName = "Samsung Galaxy S3";
        array [78].DeviceModel = "GT-I9300";
        array [78].DeviceName = "Samsung Galaxy S3";
        array [79].DeviceModel = "GT-I9308";
        array [79].DeviceName = "Samsung Galaxy S3";
        array [80].DeviceModel = "SCH-I939";
        array [80].DeviceName = "Samsung Galaxy S3";
        array [81].DeviceModel = "SCH-I939D";
        array [81].DeviceName = "Samsung Galaxy S3";
        array [82].DeviceModel = "SHW-M440S";
        array [82].DeviceName = "Samsung Galaxy S3";
        array [83].DeviceModel = "GT-I9305";
        array [83].DeviceName = "Samsung Galaxy S3";
        array [84].DeviceModel = "GT-I9305N";
        array [84].DeviceName = "Samsung Galaxy S3";
        array [85].DeviceModel = "GT-I9305T";
        array [85].DeviceName = "Samsung Galaxy S3";
        array [86].DeviceModel = "GravityQuad";
        array [86].DeviceName = "Samsung Galaxy S3";
        array [87].DeviceModel = "SC-03E";
        array [87].DeviceName = "Samsung Galaxy S3";
        array [88].DeviceModel = "GT-I8262B";
        array [88].DeviceName = "Samsung Galaxy S3 Duos";
        array [89].DeviceModel = "GT-I8190";
        array [89].DeviceName = "Samsung Galaxy S3 Mini";
        array [90].DeviceModel = "GT-I8190L";
        array [90].DeviceName = "Samsung Galaxy S3 Mini";
        array [91].DeviceModel = "GT-I8190N";
        array [91].DeviceName = "Samsung Galaxy S3 Mini";
        array [92].DeviceModel = "GT-I8190T";
        array [92].DeviceName = "Samsung Galaxy S3 Mini";
        array [93].DeviceModel = "SAMSUNG-SM-G730A";
        array [93].DeviceName = "Samsung Galaxy S3 Mini";
        array [94].DeviceModel = "SM-G730W8";
        array [94].DeviceName = "Samsung Galaxy S3 Mini";
        array [95].DeviceModel = "SM-G730V";
        array [95].DeviceName = "Samsung Galaxy S3 Mini";
        array [96].DeviceModel = "GT-I8200L";
        array [96].DeviceName = "Samsung Galaxy S3 Mini";
        array [97].DeviceModel = "GT-I8200N";
        array [97].DeviceName = "Samsung Galaxy S3 Mini Value Edition";
        array [98].DeviceModel = "GT-I8200";
        array [98].DeviceName = "Samsung Galaxy S3 Mini Value Edition";
        array [99].DeviceModel = "GT-I8200Q";
        array [99].DeviceName = "Samsung Galaxy S3 Mini Value Edition";
        array [100].DeviceModel = "GT-I9301I";
        array [100].DeviceName = "Samsung Galaxy S3 Neo";
        array [101].DeviceModel = "GT-I9301Q";
        array [101].DeviceName = "Samsung Galaxy S3 Neo";
        array [102].DeviceModel = "GT-I9300I";
        array [102].DeviceName = "Samsung Galaxy S3 Neo Plus";
        array [103].DeviceModel = "GT-I9308I";
        array [103].DeviceName = "Samsung Galaxy S3 Neo Plus";
        array [104].DeviceModel = "SCL21";
        array [104].DeviceName = "Samsung Galaxy S3 Progre";
        array [105].DeviceModel = "SM-G3812B";
        array [105].DeviceName = "Samsung Galaxy S3 Slim";
        array [106].DeviceModel = "SC-04E";
        array [106].DeviceName = "Samsung Galaxy S4";
        array [107].DeviceModel = "GT-I9500";
        array [107].DeviceName = "Samsung Galaxy S4";
        array [108].DeviceModel = "SCH-I959";
        array [108].DeviceName = "Samsung Galaxy S4";
        array [109].DeviceModel = "SHV-E300K";
        array [109].DeviceName = "Samsung Galaxy S4";
        array [110].DeviceModel = "SHV-E300L";
        array [110].DeviceName = "Samsung Galaxy S4";
        array [111].DeviceModel = "SHV-E300S";
        array [111].DeviceName = "Samsung Galaxy S4";
        array [112].DeviceModel = "GT-I9505";
        array [112].DeviceName = "Samsung Galaxy S4";
        array [113].DeviceModel = "GT-I9508";
        array [113].DeviceName = "Samsung Galaxy S4";
        array [114].DeviceModel = "GT-I9508C";
        array [114].DeviceName = "Samsung Galaxy S4";
        array [115].DeviceModel = "SAMSUNG-SGH-I337Z";
        array [115].DeviceName = "Samsung Galaxy S4";
        array [116].DeviceModel = "SAMSUNG-SGH-I337";
        array [116].DeviceName = "Samsung Galaxy S4";
        array [117].DeviceModel = "SGH-I337M";
        array [117].DeviceName = "Samsung Galaxy S4";
        array [118].DeviceModel = "SGH-M919V";
        array [118].DeviceName = "Samsung Galaxy S4";
        array [119].DeviceModel = "SCH-R970C";
        array [119].DeviceName = "Samsung Galaxy S4";
        array [120].DeviceModel = "SCH-R970X";
        array [120].DeviceName = "Samsung Galaxy S4";
        array [121].DeviceModel = "SCH-I545L";
        array [121].DeviceName = "Samsung Galaxy S4";
        array [122].DeviceModel = "SPH-L720T";
        array [122].DeviceName = "Samsung Galaxy S4";
        array [123].DeviceModel = "SPH-L720";
        array [123].DeviceName = "Samsung Galaxy S4";
        array [124].DeviceModel = "SM-S975L";
        array [124].DeviceName = "Samsung Galaxy S4";
        array [125].DeviceModel = "SGH-S970G";
        array [125].DeviceName = "Samsung Galaxy S4";
        array [126].DeviceModel = "SGH-M919";
        array [126].DeviceName = "Samsung Galaxy S4";
        array [127].DeviceModel = "SCH-R970";
        array [127].DeviceName = "Samsung Galaxy S4";
        array [128].DeviceModel = "SCH-I545";
        array [128].DeviceName = "Samsung Galaxy S4";
        array [129].DeviceModel = "GT-I9507";
        array [129].DeviceName = "Samsung Galaxy S4";
        array [130].DeviceModel = "GT-I9507V";
        array [130].DeviceName = "Samsung Galaxy S4";
        array [131].DeviceModel = "GT-I9515";
        array [131].DeviceName = "Samsung Galaxy S4";
        array [132].DeviceModel = "GT-I9515L";
        array [132].DeviceName = "Samsung Galaxy S4";
        array [133].DeviceModel = "GT-I9505X";
        array [133].DeviceName = "Samsung Galaxy S4";
        array [134].DeviceModel = "GT-I9506";
        array [134].DeviceName = "Samsung Galaxy S4";
        array [135].DeviceModel = "SHV-E330K";
        array [135].DeviceName = "Samsung Galaxy S4";
        array [136].DeviceModel = "SHV-E330L";
        array [136].DeviceName = "Samsung Galaxy S4";
        array [137].DeviceModel = "GT-I9295";
        array [137].DeviceName = "Samsung Galaxy S4 Active";
        array [138].DeviceModel = "SAMSUNG-SGH-I537";
        array [138].DeviceName = "Samsung Galaxy S4 Active";
        array [139].DeviceModel = "SGH-I537";
        array [139].DeviceName = "Samsung Galaxy S4 Active";
        array [140].DeviceModel = "SHV-E470S";
        array [140].DeviceName = "Samsung Galaxy S4 Active";
        array [141].DeviceModel = "GT-I9502";
        array [141].DeviceName = "Samsung Galaxy S4 Duos";
        array [142].DeviceModel = "GT-I9505G";
        array [142].DeviceName = "Samsung Galaxy S4 Google Play Edition";
        array [143].DeviceModel = "SHV-E330S";
        array [143].DeviceName = "Samsung Galaxy S4 LTE-A";
        array [144].DeviceModel = "GT-I9190";
        array [144].DeviceName = "Samsung Galaxy S4 Mini";
        array [145].DeviceModel = "GT-I9192";
        array [145].DeviceName = "Samsung Galaxy S4 Mini";
        array [146].DeviceModel = "GT-I9195";
        array [146].DeviceName = "Samsung Galaxy S4 Mini";
        array [147].DeviceModel = "GT-I9195L";
        array [147].DeviceName = "Samsung Galaxy S4 Mini";
        array [148].DeviceModel = "GT-I9195T";
        array [148].DeviceName = "Samsung Galaxy S4 Mini";
        array [149].DeviceModel = "GT-I9195X";
        array [149].DeviceName = "Samsung Galaxy S4 Mini";
        array [150].DeviceModel = "GT-I9197";
        array [150].DeviceName = "Samsung Galaxy S4 Mini";
        array [151].DeviceModel = "SGH-I257M";
        array [151].DeviceName = "Samsung Galaxy S4 Mini";
        array [152].DeviceModel = "SHV-E370K";
        array [152].DeviceName = "Samsung Galaxy S4 Mini";
        array [153].DeviceModel = "SHV-E370D";
        array [153].DeviceName = "Samsung Galaxy S4 Mini";
        array [154].DeviceModel = "SCH-I435L";
        array [154].DeviceName = "Samsung Galaxy S4 Mini";
        array [155].DeviceModel = "SPH-L520";
        array [155].DeviceName = "Samsung Galaxy S4 Mini";
        array [156].DeviceModel = "SCH-R890";
        array [156].DeviceName = "Samsung Galaxy S4 Mini";
        array [157].DeviceModel = "SCH-I435";
        array [157].DeviceName = "Samsung Galaxy S4 Mini";
        array [158].DeviceModel = "GT-I9192I";
        array [158].DeviceName = "Samsung Galaxy S4 Mini";
        array [159].DeviceModel = "GT-I9195I";
        array [159].DeviceName = "Samsung Galaxy S4 Mini";
        array [160].DeviceModel = "SAMSUNG-SGH-I257";
        array [160].DeviceName = "Samsung Galaxy S4 Mini";
        array [161].DeviceModel = "SM-C101";
        array [161].DeviceName = "Samsung Galaxy S4 Zoom";
        array [162].DeviceModel = "SAMSUNG-SM-C105A";
        array [162].DeviceName = "Samsung Galaxy S4 Zoom";
        array [163].DeviceModel = "SM-C105L";
        array [163].DeviceName = "Samsung Galaxy S4 Zoom";
        array [164].DeviceModel = "SM-C105S";
        array [164].DeviceName = "Samsung Galaxy S4 Zoom";
        array [165].DeviceModel = "SM-C105";
        array [165].DeviceName = "Samsung Galaxy S4 Zoom";
        array [166].DeviceModel = "Nexus 10";
        array [166].DeviceName = "Samsung Nexus 10";
        // "Nexus S" comes before "Nexus S 4G", so a device reporting "Nexus S 4G" matches this
        // entry first. Both entries use the default DetailMode, so the result is the same either
        // way.
        array [167].DeviceModel = "Nexus S";
        array [167].DeviceName = "Samsung Nexus S";
        array [168].DeviceModel = "Nexus S 4G";
        array [168].DeviceName = "Samsung Nexus S";
        // Logs the raw model string before matching. This gives the exact text needed for a new
        // table entry when a device is not recognised.
        Debug.Log ("Setup Android Detail on device: " + SystemInfo.deviceModel);
        // Devices not in the table get HIGH. Any new low-end device therefore runs at full detail
        // until it is listed here.
        SceneManager.GameDetailMode gameDetailMode = SceneManager.GameDetailMode.HIGH;
        // Linear scan over the entries, which ends at the first match.
        for (int i = 0; i < array.Length; i++) {
            // string.Contains is an ordinal, case-sensitive comparison. "nexus 4" would not match
            // the entry "Nexus 4". The table strings must keep the exact casing that devices
            // report.
            if (SystemInfo.deviceModel.Contains (array [i].DeviceModel)) {
                // The enum value is formatted by its member name through its ToString. The log
                // therefore shows the level name, not its number.
                Debug.Log (string.Concat (new object[]{
                    "Found device named: ",
                    array [i].DeviceName,
                    " with detail: ",
                    array [i].DetailMode
                }));
                gameDetailMode = array [i].DetailMode;
                // Stops at the first match, so later entries that would also match are ignored.
                break;
            }
        }
        return gameDetailMode;
    }

    /// <summary>
    /// A value type, so the new array starts with every field zeroed or null. This is why entries
    /// that never set DetailMode still have a defined level.
    /// </summary>
    private struct DeviceProfile
    {
        /// <summary>
        /// Compared as a substring of SystemInfo.deviceModel, not as an exact equality. It must
        /// never be null for any slot that the scan reaches.
        /// </summary>
        public string DeviceModel;
        public string DeviceName;
        /// <summary>
        /// Left unset on most entries, which gives the enum's zero-valued member.
        /// </summary>
        public SceneManager.GameDetailMode DetailMode;
    }
}
