/*
 * Picks a graphics detail level for the running Android device by matching the reported model
 * string against a fixed table. GetAndroidDetailMode builds a local array of DeviceProfile values
 * on every call, scans it in index order and returns the DetailMode of the first entry whose
 * DeviceModel occurs inside SystemInfo.deviceModel. If nothing matches, it returns HIGH. The class
 * keeps no state between calls, so the method needs no setup and can be called in any order.
 */
using UnityEngine;

/// <summary>
/// Only the static method does work, so no instance is needed to get a detail mode; the constructor
/// sets nothing.
/// </summary>
public class AndroidDetailManager
{
    public AndroidDetailManager ()
    {
    }

    /// <summary>
    /// Returns HIGH when no entry matches and the matched entry's DetailMode otherwise. A matched
    /// entry with no DetailMode assignment therefore gives the zero-valued member rather than HIGH.
    /// For example, a model containing "Nexus 5" returns that zero-valued member, while a model
    /// absent from the table returns HIGH.
    /// </summary>
    public static SceneManager.GameDetailMode GetAndroidDetailMode ()
    {
        // The size must equal the number of filled entries. string.Contains throws
        // ArgumentNullException for a null argument, and a slot left unfilled has a null
        // DeviceModel, so every index needs a DeviceModel. To add a device, raise 169 to 170 and
        // fill profiles [169].
        DeviceProfile[] profiles = new DeviceProfile[169];
        // Entries with no DetailMode line keep default(GameDetailMode), which is the enum member
        // with numeric value zero. Only entries that set DetailMode explicitly, such as MEDIUM
        // here, differ from that default.
        // Matching is by substring and the first hit wins, so order matters. An earlier entry
        // whose model string is contained in a later one is found first, so "asus Nexus 7" comes
        // before "Nexus 7", which it contains. Put longer, more specific model strings before the
        // shorter strings they contain.
        profiles [0].DeviceModel = "asus Nexus 7";
        // Fields can be assigned in place because indexing an array of structs gives the element
        // itself. The same pattern on a List of DeviceProfile would not compile, because that
        // indexer returns a copy.
        profiles [0].DeviceName = "Asus Nexus 7 (2013)";
        // A reported model containing "asus Nexus 7" stops at index 0 and returns MEDIUM.
        profiles [0].DetailMode = SceneManager.GameDetailMode.MEDIUM;
        // Contains is ordinal and case-sensitive, so a model reported as "ASUS Nexus 7" fails
        // index 0 because of the letter case, matches here instead and returns the zero-valued
        // default rather than MEDIUM.
        profiles [1].DeviceModel = "Nexus 7";
        profiles [1].DeviceName = "Asus Nexus 7 (2012)";
        profiles [2].DeviceModel = "Nexus Player";
        profiles [2].DeviceName = "Asus Nexus Player";
        profiles [2].DetailMode = SceneManager.GameDetailMode.MEDIUM;
        profiles [3].DeviceModel = "Nexus 4";
        profiles [3].DeviceName = "LGE Nexus 4";
        profiles [4].DeviceModel = "Nexus 5";
        profiles [4].DeviceName = "LGE Nexus 5";
        // Indexes 7 and 21 hold "DROID RAZR HD", which contains this string, so a model "DROID
        // RAZR HD" stops here at index 5 and logs the name "Motorola ". All three entries carry
        // the default level, so the returned mode does not depend on which of them is hit.
        profiles [5].DeviceModel = "DROID RAZR";
        profiles [5].DeviceName = "Motorola ";
        profiles [6].DeviceModel = "Motorola RAZR MAXX";
        profiles [6].DeviceName = "Motorola ";
        profiles [7].DeviceModel = "DROID RAZR HD";
        profiles [7].DeviceName = "Motorola DROID RAZR HD";
        profiles [8].DeviceModel = "RAZR HD";
        profiles [8].DeviceName = "Motorola DROID RAZR HD";
        profiles [9].DeviceModel = "XT925";
        profiles [9].DeviceName = "Motorola DROID RAZR HD";
        profiles [10].DeviceModel = "XT907";
        profiles [10].DeviceName = "Motorola DROID RAZR M";
        profiles [11].DeviceModel = "XT890";
        profiles [11].DeviceName = "Motorola DROID RAZR i";
        profiles [12].DeviceModel = "XT1250";
        profiles [12].DeviceName = "Motorola DROID Turbo";
        profiles [13].DeviceModel = "XT1254";
        profiles [13].DeviceName = "Motorola DROID Turbo";
        profiles [14].DeviceModel = "XT1080";
        profiles [14].DeviceName = "Motorola Droid MAXX";
        // Apart from indexes 0, 2 and 14, every entry returns the zero-valued default on a match.
        profiles [14].DetailMode = SceneManager.GameDetailMode.MEDIUM;
        profiles [15].DeviceModel = "XT1030";
        profiles [15].DeviceName = "Motorola Droid Mini";
        profiles [16].DeviceModel = "XT910";
        // The whole DeviceModel string must appear in the reported model. A model reported as
        // plain "SGH-I747" does not match here, and index 57 also needs the trailing "M", so that
        // model falls through to HIGH.
        profiles [16].DeviceName = "Motorola Droid RAZR";
        profiles [17].DeviceModel = "201M";
        profiles [17].DeviceName = "Motorola Droid Razr M";
        // This is the same string as index 8, so the scan stops at index 8 first, and only the
        // earliest copy of a string decides the result. The same holds for "201M" (17, 19),
        // "XT890" (11, 20), "XT907" (10, 22), "DROID RAZR HD" (7, 21), "Galaxy Nexus" (27, 29,
        // 30), "SC-03E" (51, 87), "SPH-L710" (67, 72) and "SCH-I939" (77, 80).
        profiles [18].DeviceModel = "RAZR HD";
        profiles [18].DeviceName = "Motorola MOTOROLA RAZR HD";
        profiles [19].DeviceModel = "201M";
        profiles [19].DeviceName = "Motorola MOTOROLA RAZR M";
        profiles [20].DeviceModel = "XT890";
        profiles [20].DeviceName = "Motorola MOTOROLA RAZR i";
        profiles [21].DeviceModel = "DROID RAZR HD";
        profiles [21].DeviceName = "Motorola Motorola RAZR HD";
        profiles [22].DeviceModel = "XT907";
        profiles [22].DeviceName = "Motorola Motorola RAZR M";
        profiles [23].DeviceModel = "XT885";
        profiles [23].DeviceName = "Motorola Motorola Razr V";
        profiles [24].DeviceModel = "XT886";
        profiles [24].DeviceName = "Motorola Motorola Razr V";
        profiles [25].DeviceModel = "MZ609";
        profiles [25].DeviceName = "Motorola Motorola XOOM 2";
        profiles [26].DeviceModel = "MZ617";
        profiles [26].DeviceName = "Motorola Motorola XOOM 2";
        profiles [27].DeviceModel = "Galaxy Nexus";
        // A reported "GT-I9300I" contains this string, so it stops here and does not reach index
        // 102. Index 76, "GT-I9300T", sits before this line, so it still matches its own model.
        profiles [27].DeviceName = "Samsung Galaxy Nexus";
        profiles [28].DeviceModel = "Galaxy X";
        profiles [28].DeviceName = "Samsung Galaxy Nexus";
        profiles [29].DeviceModel = "Galaxy Nexus";
        profiles [29].DeviceName = "Samsung Galaxy Nexus";
        profiles [30].DeviceModel = "Galaxy Nexus";
        profiles [30].DeviceName = "Samsung Galaxy Nexus";
        profiles [31].DeviceModel = "SM-P601";
        profiles [31].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [32].DeviceModel = "SM-P602";
        profiles [32].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [33].DeviceModel = "SM-P605K";
        profiles [33].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [34].DeviceModel = "SM-P605L";
        profiles [34].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [35].DeviceModel = "SM-P605S";
        profiles [35].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [36].DeviceModel = "GT-N8020";
        profiles [36].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [37].DeviceModel = "SHV-E230K";
        profiles [37].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [38].DeviceModel = "SHV-E230L";
        profiles [38].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [39].DeviceModel = "SHV-E230S";
        profiles [39].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [40].DeviceModel = "SPH-P600";
        profiles [40].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [41].DeviceModel = "SCH-I925U";
        profiles [41].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [42].DeviceModel = "SCH-I925";
        profiles [42].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [43].DeviceModel = "GT-N8000";
        profiles [43].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [44].DeviceModel = "GT-N8005";
        // "GT-I9505X" (133) and "GT-I9505G" (142) both contain this string and are matched here
        // first. All of these entries carry the default level, so only the logged name differs.
        profiles [44].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [45].DeviceModel = "SHW-M480K";
        profiles [45].DeviceName = "Samsung Galaxy Note 10.1";
        // The suffixed "SAMSUNG-SGH-I337Z" comes before "SAMSUNG-SGH-I337", and that order lets
        // each of the two models reach its own entry.
        profiles [46].DeviceModel = "GT-N8013";
        profiles [46].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [47].DeviceModel = "SHW-M486W";
        profiles [47].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [48].DeviceModel = "SHW-M480W";
        profiles [48].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [49].DeviceModel = "SHW-M485W";
        profiles [49].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [50].DeviceModel = "GT-N8010";
        profiles [50].DeviceName = "Samsung Galaxy Note 10.1";
        profiles [51].DeviceModel = "SC-03E";
        profiles [51].DeviceName = "Samsung Galaxy S3";
        profiles [52].DeviceModel = "SGH-I748";
        profiles [52].DeviceName = "Samsung Galaxy S3";
        profiles [53].DeviceModel = "SHV-E210K";
        profiles [53].DeviceName = "Samsung Galaxy S3";
        profiles [54].DeviceModel = "SHV-E210L";
        profiles [54].DeviceName = "Samsung Galaxy S3";
        profiles [55].DeviceModel = "SHV-E210S";
        profiles [55].DeviceName = "Samsung Galaxy S3";
        profiles [56].DeviceModel = "SAMSUNG-SGH-I747";
        profiles [56].DeviceName = "Samsung Galaxy S3";
        profiles [57].DeviceModel = "SGH-I747M";
        profiles [57].DeviceName = "Samsung Galaxy S3";
        profiles [58].DeviceModel = "SGH-T999V";
        profiles [58].DeviceName = "Samsung Galaxy S3";
        profiles [59].DeviceModel = "SCH-R530C";
        profiles [59].DeviceName = "Samsung Galaxy S3";
        profiles [60].DeviceModel = "Gravity";
        profiles [60].DeviceName = "Samsung Galaxy S3";
        profiles [61].DeviceModel = "SC-06D";
        // "GT-I9195L", "GT-I9195T", "GT-I9195X" and "GT-I9195I" all contain "GT-I9195", so each of
        // them resolves to this index.
        profiles [61].DeviceName = "Samsung Galaxy S3";
        profiles [62].DeviceModel = "SGH-T999N";
        profiles [62].DeviceName = "Samsung Galaxy S3";
        profiles [63].DeviceModel = "SPH-L710T";
        profiles [63].DeviceName = "Samsung Galaxy S3";
        profiles [64].DeviceModel = "SGH-T999L";
        profiles [64].DeviceName = "Samsung Galaxy S3";
        profiles [65].DeviceModel = "SCH-R530M";
        profiles [65].DeviceName = "Samsung Galaxy S3";
        profiles [66].DeviceModel = "SCH-L710";
        profiles [66].DeviceName = "Samsung Galaxy S3";
        profiles [67].DeviceModel = "SPH-L710";
        profiles [67].DeviceName = "Samsung Galaxy S3";
        profiles [68].DeviceModel = "SCH-S960L";
        profiles [68].DeviceName = "Samsung Galaxy S3";
        profiles [69].DeviceModel = "SCH-S968C";
        profiles [69].DeviceName = "Samsung Galaxy S3";
        profiles [70].DeviceModel = "SGH-T999";
        profiles [70].DeviceName = "Samsung Galaxy S3";
        // This string is placed after its suffixed forms, so "SM-C105L" hits index 163 and
        // "SAMSUNG-SM-C105A" hits index 162. Only a reported model without those suffixes, such as
        // plain "SM-C105", reaches this entry.
        profiles [71].DeviceModel = "SCH-R530U";
        profiles [71].DeviceName = "Samsung Galaxy S3";
        // A reported "Nexus S 4G" contains "Nexus S" and stops here before index 168. Both entries
        // have the same name and level, so the outcome does not change.
        profiles [72].DeviceModel = "SPH-L710";
        profiles [72].DeviceName = "Samsung Galaxy S3";
        profiles [73].DeviceModel = "SCH-I535";
        profiles [73].DeviceName = "Samsung Galaxy S3";
        profiles [74].DeviceModel = "SCH-I535PP";
        profiles [74].DeviceName = "Samsung Galaxy S3";
        profiles [75].DeviceModel = "SCH-R530X";
        profiles [75].DeviceName = "Samsung Galaxy S3";
        profiles [76].DeviceModel = "GT-I9300T";
        profiles [76].DeviceName = "Samsung Galaxy S3";
        profiles [77].DeviceModel = "SCH-I939";
        profiles [77].DeviceName = "Samsung Galaxy S3";
        profiles [78].DeviceModel = "GT-I9300";
        profiles [78].DeviceName = "Samsung Galaxy S3";
        profiles [79].DeviceModel = "GT-I9308";
        profiles [79].DeviceName = "Samsung Galaxy S3";
        profiles [80].DeviceModel = "SCH-I939";
        profiles [80].DeviceName = "Samsung Galaxy S3";
        profiles [81].DeviceModel = "SCH-I939D";
        profiles [81].DeviceName = "Samsung Galaxy S3";
        profiles [82].DeviceModel = "SHW-M440S";
        profiles [82].DeviceName = "Samsung Galaxy S3";
        profiles [83].DeviceModel = "GT-I9305";
        profiles [83].DeviceName = "Samsung Galaxy S3";
        profiles [84].DeviceModel = "GT-I9305N";
        profiles [84].DeviceName = "Samsung Galaxy S3";
        profiles [85].DeviceModel = "GT-I9305T";
        profiles [85].DeviceName = "Samsung Galaxy S3";
        profiles [86].DeviceModel = "GravityQuad";
        profiles [86].DeviceName = "Samsung Galaxy S3";
        profiles [87].DeviceModel = "SC-03E";
        profiles [87].DeviceName = "Samsung Galaxy S3";
        profiles [88].DeviceModel = "GT-I8262B";
        profiles [88].DeviceName = "Samsung Galaxy S3 Duos";
        profiles [89].DeviceModel = "GT-I8190";
        profiles [89].DeviceName = "Samsung Galaxy S3 Mini";
        profiles [90].DeviceModel = "GT-I8190L";
        profiles [90].DeviceName = "Samsung Galaxy S3 Mini";
        profiles [91].DeviceModel = "GT-I8190N";
        profiles [91].DeviceName = "Samsung Galaxy S3 Mini";
        profiles [92].DeviceModel = "GT-I8190T";
        profiles [92].DeviceName = "Samsung Galaxy S3 Mini";
        profiles [93].DeviceModel = "SAMSUNG-SM-G730A";
        profiles [93].DeviceName = "Samsung Galaxy S3 Mini";
        profiles [94].DeviceModel = "SM-G730W8";
        profiles [94].DeviceName = "Samsung Galaxy S3 Mini";
        profiles [95].DeviceModel = "SM-G730V";
        profiles [95].DeviceName = "Samsung Galaxy S3 Mini";
        profiles [96].DeviceModel = "GT-I8200L";
        profiles [96].DeviceName = "Samsung Galaxy S3 Mini";
        profiles [97].DeviceModel = "GT-I8200N";
        profiles [97].DeviceName = "Samsung Galaxy S3 Mini Value Edition";
        profiles [98].DeviceModel = "GT-I8200";
        profiles [98].DeviceName = "Samsung Galaxy S3 Mini Value Edition";
        profiles [99].DeviceModel = "GT-I8200Q";
        profiles [99].DeviceName = "Samsung Galaxy S3 Mini Value Edition";
        profiles [100].DeviceModel = "GT-I9301I";
        profiles [100].DeviceName = "Samsung Galaxy S3 Neo";
        profiles [101].DeviceModel = "GT-I9301Q";
        profiles [101].DeviceName = "Samsung Galaxy S3 Neo";
        profiles [102].DeviceModel = "GT-I9300I";
        profiles [102].DeviceName = "Samsung Galaxy S3 Neo Plus";
        profiles [103].DeviceModel = "GT-I9308I";
        profiles [103].DeviceName = "Samsung Galaxy S3 Neo Plus";
        profiles [104].DeviceModel = "SCL21";
        profiles [104].DeviceName = "Samsung Galaxy S3 Progre";
        profiles [105].DeviceModel = "SM-G3812B";
        profiles [105].DeviceName = "Samsung Galaxy S3 Slim";
        profiles [106].DeviceModel = "SC-04E";
        profiles [106].DeviceName = "Samsung Galaxy S4";
        profiles [107].DeviceModel = "GT-I9500";
        profiles [107].DeviceName = "Samsung Galaxy S4";
        profiles [108].DeviceModel = "SCH-I959";
        profiles [108].DeviceName = "Samsung Galaxy S4";
        profiles [109].DeviceModel = "SHV-E300K";
        profiles [109].DeviceName = "Samsung Galaxy S4";
        profiles [110].DeviceModel = "SHV-E300L";
        profiles [110].DeviceName = "Samsung Galaxy S4";
        profiles [111].DeviceModel = "SHV-E300S";
        profiles [111].DeviceName = "Samsung Galaxy S4";
        profiles [112].DeviceModel = "GT-I9505";
        profiles [112].DeviceName = "Samsung Galaxy S4";
        profiles [113].DeviceModel = "GT-I9508";
        profiles [113].DeviceName = "Samsung Galaxy S4";
        profiles [114].DeviceModel = "GT-I9508C";
        profiles [114].DeviceName = "Samsung Galaxy S4";
        profiles [115].DeviceModel = "SAMSUNG-SGH-I337Z";
        profiles [115].DeviceName = "Samsung Galaxy S4";
        profiles [116].DeviceModel = "SAMSUNG-SGH-I337";
        profiles [116].DeviceName = "Samsung Galaxy S4";
        profiles [117].DeviceModel = "SGH-I337M";
        profiles [117].DeviceName = "Samsung Galaxy S4";
        profiles [118].DeviceModel = "SGH-M919V";
        profiles [118].DeviceName = "Samsung Galaxy S4";
        profiles [119].DeviceModel = "SCH-R970C";
        profiles [119].DeviceName = "Samsung Galaxy S4";
        profiles [120].DeviceModel = "SCH-R970X";
        profiles [120].DeviceName = "Samsung Galaxy S4";
        profiles [121].DeviceModel = "SCH-I545L";
        profiles [121].DeviceName = "Samsung Galaxy S4";
        profiles [122].DeviceModel = "SPH-L720T";
        profiles [122].DeviceName = "Samsung Galaxy S4";
        profiles [123].DeviceModel = "SPH-L720";
        profiles [123].DeviceName = "Samsung Galaxy S4";
        profiles [124].DeviceModel = "SM-S975L";
        profiles [124].DeviceName = "Samsung Galaxy S4";
        profiles [125].DeviceModel = "SGH-S970G";
        profiles [125].DeviceName = "Samsung Galaxy S4";
        profiles [126].DeviceModel = "SGH-M919";
        profiles [126].DeviceName = "Samsung Galaxy S4";
        profiles [127].DeviceModel = "SCH-R970";
        profiles [127].DeviceName = "Samsung Galaxy S4";
        profiles [128].DeviceModel = "SCH-I545";
        profiles [128].DeviceName = "Samsung Galaxy S4";
        profiles [129].DeviceModel = "GT-I9507";
        profiles [129].DeviceName = "Samsung Galaxy S4";
        profiles [130].DeviceModel = "GT-I9507V";
        profiles [130].DeviceName = "Samsung Galaxy S4";
        profiles [131].DeviceModel = "GT-I9515";
        profiles [131].DeviceName = "Samsung Galaxy S4";
        profiles [132].DeviceModel = "GT-I9515L";
        profiles [132].DeviceName = "Samsung Galaxy S4";
        profiles [133].DeviceModel = "GT-I9505X";
        profiles [133].DeviceName = "Samsung Galaxy S4";
        profiles [134].DeviceModel = "GT-I9506";
        profiles [134].DeviceName = "Samsung Galaxy S4";
        profiles [135].DeviceModel = "SHV-E330K";
        profiles [135].DeviceName = "Samsung Galaxy S4";
        profiles [136].DeviceModel = "SHV-E330L";
        profiles [136].DeviceName = "Samsung Galaxy S4";
        profiles [137].DeviceModel = "GT-I9295";
        profiles [137].DeviceName = "Samsung Galaxy S4 Active";
        profiles [138].DeviceModel = "SAMSUNG-SGH-I537";
        profiles [138].DeviceName = "Samsung Galaxy S4 Active";
        profiles [139].DeviceModel = "SGH-I537";
        profiles [139].DeviceName = "Samsung Galaxy S4 Active";
        profiles [140].DeviceModel = "SHV-E470S";
        profiles [140].DeviceName = "Samsung Galaxy S4 Active";
        profiles [141].DeviceModel = "GT-I9502";
        profiles [141].DeviceName = "Samsung Galaxy S4 Duos";
        profiles [142].DeviceModel = "GT-I9505G";
        profiles [142].DeviceName = "Samsung Galaxy S4 Google Play Edition";
        profiles [143].DeviceModel = "SHV-E330S";
        profiles [143].DeviceName = "Samsung Galaxy S4 LTE-A";
        profiles [144].DeviceModel = "GT-I9190";
        profiles [144].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [145].DeviceModel = "GT-I9192";
        profiles [145].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [146].DeviceModel = "GT-I9195";
        profiles [146].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [147].DeviceModel = "GT-I9195L";
        profiles [147].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [148].DeviceModel = "GT-I9195T";
        profiles [148].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [149].DeviceModel = "GT-I9195X";
        profiles [149].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [150].DeviceModel = "GT-I9197";
        profiles [150].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [151].DeviceModel = "SGH-I257M";
        profiles [151].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [152].DeviceModel = "SHV-E370K";
        profiles [152].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [153].DeviceModel = "SHV-E370D";
        profiles [153].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [154].DeviceModel = "SCH-I435L";
        profiles [154].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [155].DeviceModel = "SPH-L520";
        profiles [155].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [156].DeviceModel = "SCH-R890";
        profiles [156].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [157].DeviceModel = "SCH-I435";
        profiles [157].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [158].DeviceModel = "GT-I9192I";
        profiles [158].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [159].DeviceModel = "GT-I9195I";
        profiles [159].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [160].DeviceModel = "SAMSUNG-SGH-I257";
        profiles [160].DeviceName = "Samsung Galaxy S4 Mini";
        profiles [161].DeviceModel = "SM-C101";
        profiles [161].DeviceName = "Samsung Galaxy S4 Zoom";
        profiles [162].DeviceModel = "SAMSUNG-SM-C105A";
        profiles [162].DeviceName = "Samsung Galaxy S4 Zoom";
        profiles [163].DeviceModel = "SM-C105L";
        profiles [163].DeviceName = "Samsung Galaxy S4 Zoom";
        profiles [164].DeviceModel = "SM-C105S";
        profiles [164].DeviceName = "Samsung Galaxy S4 Zoom";
        profiles [165].DeviceModel = "SM-C105";
        profiles [165].DeviceName = "Samsung Galaxy S4 Zoom";
        profiles [166].DeviceModel = "Nexus 10";
        profiles [166].DeviceName = "Samsung Nexus 10";
        profiles [167].DeviceModel = "Nexus S";
        profiles [167].DeviceName = "Samsung Nexus S";
        profiles [168].DeviceModel = "Nexus S 4G";
        profiles [168].DeviceName = "Samsung Nexus S";
        // The raw model string is logged before matching, so the log shows the exact text that
        // each DeviceModel is searched for in.
        Debug.Log ("Setup Android Detail on device: " + SystemInfo.deviceModel);
        // This fallback is used for devices not in the table, and it is returned only if the loop
        // never breaks.
        SceneManager.GameDetailMode gameDetailMode = SceneManager.GameDetailMode.HIGH;
        // The scan runs in index order over up to 169 entries. Each call rebuilds and rescans the
        // whole table.
        for (int i = 0; i < profiles.Length; i++) {
            // This is an ordinal, case-sensitive substring test, and SystemInfo.deviceModel is
            // read again on each pass.
            if (SystemInfo.deviceModel.Contains (profiles [i].DeviceModel)) {
                // An entry with no level set prints here as the name of the zero-valued enum
                // member.
                Debug.Log ("Found device named: " + profiles [i].DeviceName + " with detail: " + profiles [i].DetailMode);
                gameDetailMode = profiles [i].DetailMode;
                // Leaving the loop at the first hit is what lets the earliest matching index
                // decide the result.
                break;
            }
        }
        return gameDetailMode;
    }

    /// <summary>
    /// The struct is private and nested, so it is visible only inside AndroidDetailManager. It is
    /// used only by the local table in GetAndroidDetailMode.
    /// </summary>
    private struct DeviceProfile
    {
        /// <summary>
        /// This is the substring searched for in SystemInfo.deviceModel. It must not be null, and
        /// its letter case and spacing must match what the device reports.
        /// </summary>
        public string DeviceModel;
        /// <summary>
        /// This name is used only in the log message, not in matching.
        /// </summary>
        public string DeviceName;
        /// <summary>
        /// This level is returned on a match. Left unset, it is the zero-valued member, not HIGH.
        /// </summary>
        public SceneManager.GameDetailMode DetailMode;
    }
}
