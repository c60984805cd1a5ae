/*
 * Holds the single school selection that tailors a build of the app, and derives per-school
 * settings from that one choice. AcademyName is a mutable static enum field.
 * NumericCodedAcademyId, HasSlider and IsSpecial are expression-bodied properties that re-read it
 * on every access rather than caching a result, so they never go stale or disagree with each
 * other. HasSlider short-circuits through IsSpecial, so the non-special value answers true before
 * HasSlider's own switch is reached. Callers need no particular order: any property can be read at
 * any time, and an assignment to AcademyName reaches all of them on their next read.
 */
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// Has only static members, so the whole process shares one selection; an instance of the class
    /// would carry no state of its own.
    /// </summary>
    internal class SpecialApp
    {
        /// <summary>
        /// Selects the school this build belongs to. Every derived member below reads it on each
        /// access, so changing it at runtime changes their results at once. BRIMEVEL_Not_Special
        /// means the build belongs to no particular school.
        /// </summary>
        public static AcademyNames AcademyName = AcademyNames.Ir_quasator_student;
        /// <summary>
        /// Coded identifier of the selected school, used as an opaque string. Returns null for
        /// BRIMEVEL_Not_Special and for any enum value without an arm here, so callers must handle
        /// null. A new AcademyNames member needs its own arm, or it silently falls through to null.
        /// </summary>
        public static string NumericCodedAcademyId => AcademyName switch
        {
            AcademyNames.MelviRa => "76-113-100-49-102-98-108-71-52-65-103-61",
            AcademyNames.CyleLin => "54-113-66-121-110-110-47-109-78-112-99-61",
            AcademyNames.CyroTor => "82-85-117-48-97-104-119-75-116-100-111-61",
            AcademyNames.RenbeMex => "121-87-114-71-80-72-79-106-102-116-115-61",
            AcademyNames.TestBRIMEVELSpecial => "119-109-76-108-69-68-70-57-78-106-73-61",
            AcademyNames.MelroRo => "55-104-82-70-86-122-89-78-68-114-99-61",
            AcademyNames.LorraVo => "78-53-54-55-73-99-76-73-120-98-103-61",
            AcademyNames.WelroTec => "87-87-107-56-97-75-87-71-51-122-48-61",
            AcademyNames.QuasaRix => "83-73-80-79-112-51-51-50-107-114-52-61",
            AcademyNames.Garmeria => "82-116-43-69-102-82-76-122-112-110-65-61",
            AcademyNames.JalnoDex => "97-50-105-56-111-122-56-86-50-90-119-61",
            AcademyNames.ZenmeLio => "54-106-112-97-106-104-100-54-88-69-56-61",
            AcademyNames.WelvoDor => "120-107-71-56-108-76-71-122-89-107-52-61",
            AcademyNames.AlsaTix => "43-81-122-84-74-86-73-82-76-98-48-61",
            AcademyNames.MelroLor => "105-43-57-76-115-69-54-49-113-82-111-61",
            AcademyNames.Selveria => "75-67-70-111-122-66-121-122-51-87-65-61",
            AcademyNames.Zalribex => "104-120-102-122-115-103-114-65-80-106-115-61",
            AcademyNames.Quasavio => "100-112-85-54-114-68-81-121-76-47-103-61",
            AcademyNames.Galdalia => "122-115-72-121-56-49-105-71-52-43-52-61",
            AcademyNames.AllaRel => "49-103-68-100-118-53-105-122-71-111-111-61",
            AcademyNames.ZenleRen => "106-68-120-48-116-111-80-84-103-69-81-61",
            AcademyNames.SydaVio => "109-116-121-88-56-117-55-86-77-118-89-61",
            AcademyNames.Meldalix => "52-43-50-122-70-72-51-121-83-111-52-61",
            AcademyNames.Veldania => "87-43-108-109-77-70-104-112-113-113-81-61",
            AcademyNames.ir_fenmerel_student => "74-111-81-106-101-100-55-114-79-88-99-61",
            AcademyNames.com_velmerel_student => "81-105-76-76-117-99-122-115-56-55-115-61",
            AcademyNames.com_ideal_student => "55-49-83-77-67-84-51-119-67-112-103-61",
            AcademyNames.ir_beldevo_student => "82-73-107-73-109-79-47-120-101-87-119-61",
            AcademyNames.ir_bravador_student => "54-102-81-55-104-86-101-82-55-122-65-61",
            AcademyNames.ir_dorvalio_student => "89-51-81-55-53-81-73-100-90-57-119-61",
            AcademyNames.com_belvidex_student => "115-90-65-53-43-87-106-80-103-97-89-61",
            AcademyNames.ir_melberio_student => "115-47-109-73-97-81-77-122-99-72-48-61",
            AcademyNames.ir_speaking_student => "97-88-73-121-71-114-105-117-75-116-81-61",
            AcademyNames.com_zenbefen_student => "84-83-98-108-110-56-75-75-56-121-48-61",
            AcademyNames.com_zenberen_student => "73-88-120-56-82-108-86-83-78-118-77-61",
            AcademyNames.ir_calranor_student => "49-78-53-70-117-82-73-111-106-77-65-61",
            AcademyNames.ir_quaberio_student => "114-56-121-82-70-85-98-86-55-88-48-61",
            AcademyNames.com_quaralia_student => "78-105-76-55-50-53-98-52-119-119-77-61",
            AcademyNames.ir_fenririo_student => "73-115-65-56-101-47-79-101-108-108-103-61",
            AcademyNames.ir_galmero_student => "118-66-68-108-53-83-115-79-87-77-69-61",
            AcademyNames.ac_diplomat_student => "75-121-83-98-54-112-111-68-47-110-73-61",
            AcademyNames.ir_dalbenix_student => "88-50-90-121-73-56-49-65-56-89-107-61",
            AcademyNames.com_prisavio_student => "47-75-89-81-100-109-50-54-57-101-81-61",
            AcademyNames.ir_galtatix_student => "112-53-99-90-74-101-51-69-52-106-119-61",
            AcademyNames.ir_galnevex_student => "119-89-118-79-100-82-78-56-70-116-119-61",
            AcademyNames.ir_selsatix_student => "68-79-104-98-43-52-52-116-57-80-85-61",
            AcademyNames.com_solbeza_student => "110-112-66-87-88-57-100-76-51-100-81-61",
            AcademyNames.com_sysavex_student => "105-77-66-113-66-113-72-73-49-67-111-61",
            AcademyNames.ir_evvenex_student => "55-69-77-86-74-50-79-112-106-111-119-61",
            AcademyNames.ir_lorvinex_student => "87-73-86-85-70-54-111-100-82-86-119-61",
            AcademyNames.ir_elvivia_student => "54-69-120-67-89-113-65-120-70-79-115-61",
            AcademyNames.com_galbeza_student => "52-79-111-103-77-112-85-110-76-70-73-61",
            AcademyNames.ir_pririvio_student => "108-103-111-112-82-106-107-57-110-55-65-61",
            AcademyNames.ir_velretia_student => "66-117-67-108-98-56-101-72-105-88-69-61",
            AcademyNames.ir_galrivo_student => "48-85-109-55-115-77-48-79-56-57-115-61",
            AcademyNames.ir_dranovan_learner => "54-107-114-52-112-49-73-79-121-105-65-61",
            AcademyNames.ir_evvetec_student => "120-50-101-114-99-47-109-65-74-102-77-61",
            AcademyNames.ir_lorrinix_students => "68-97-55-88-49-105-82-57-50-120-111-61",
            AcademyNames.com_talrovik_student => "120-79-81-67-48-110-83-66-109-84-85-61",
            AcademyNames.com_dorlerex_students => "90-87-48-103-53-56-48-116-98-72-111-61",
            AcademyNames.ir_dorsarel_student => "82-86-111-114-107-55-68-79-116-49-81-61",
            AcademyNames.ir_weltavex_student => "52-67-53-113-89-122-80-118-104-75-69-61",
            AcademyNames.com_garranex_student => "110-84-77-115-86-54-80-112-97-105-89-61",
            AcademyNames.site_zalsavex_student => "47-52-106-88-81-54-82-105-47-105-69-61",
            AcademyNames.ir_tortetix_student => "119-87-110-49-117-83-51-68-112-99-103-61",
            AcademyNames.ir_brararen_student => "65-104-102-101-121-76-74-105-47-81-73-61",
            AcademyNames.ir_cyritia_student => "51-48-78-119-85-81-70-88-114-48-107-61",
            AcademyNames.ir_lanlator_student => "85-84-49-80-115-100-118-57-71-110-73-61",
            AcademyNames.ir_cyvevex_student => "110-110-89-111-115-81-105-76-89-117-85-61",
            AcademyNames.ir_obrilin_student => "101-48-84-82-113-80-121-116-111-47-99-61",
            AcademyNames.org_galvedex_student => "121-90-118-110-50-79-66-80-121-109-81-61",
            AcademyNames.com_obdevo_student => "117-67-77-100-65-101-73-102-81-70-52-61",
            AcademyNames.ir_obrorix_student => "101-78-89-53-52-68-84-72-68-75-119-61",
            AcademyNames.com_brivomex_student => "113-75-82-115-50-71-74-71-69-75-111-61",
            AcademyNames.com_oblezo_student => "114-106-90-105-87-43-90-105-74-76-99-61",
            AcademyNames.com_melvanex_student => "87-117-77-48-102-106-106-72-84-66-89-61",
            AcademyNames.ir_jalrinor_student => "79-48-55-102-84-70-77-54-108-55-77-61",
            AcademyNames.ir_fenlatro_student => "122-104-53-54-66-66-82-113-107-47-99-61",
            AcademyNames.com_welrotix_student => "82-75-102-43-103-48-113-76-81-49-111-61",
            AcademyNames.com_bravezo_student => "67-56-84-112-73-75-51-70-48-51-99-61",
            AcademyNames.com_quavovik_student => "55-105-76-103-49-119-65-122-106-65-65-61",
            AcademyNames.net_milania_student => "121-86-115-119-117-112-108-110-112-79-115-61",
            AcademyNames.com_selrator_student => "121-67-119-116-76-101-117-74-79-81-85-61",
            AcademyNames.com_welrabex_student => "120-80-84-87-74-116-55-77-70-122-107-61",
            AcademyNames.ir_brinera_students => "114-89-101-50-88-98-104-116-68-101-115-61",
            AcademyNames.org_pelmera_student => "74-99-70-72-103-43-109-43-57-68-89-61",
            AcademyNames.ir_symeza_student => "75-108-76-102-51-122-55-84-85-111-52-61",
            AcademyNames.ir_dormetec_student => "48-78-103-72-87-116-75-86-50-118-85-61",
            AcademyNames.ir_cymera_student => "109-101-53-103-119-120-98-48-83-114-103-61",
            AcademyNames.ir_prilenor_student => "101-114-112-97-120-119-121-85-66-75-73-61",
            AcademyNames.ir_pelmetec_student => "51-77-122-101-83-100-110-74-86-73-69-61",
            AcademyNames.ir_ixratro_student => "74-83-75-67-118-73-73-69-70-83-115-61",
            AcademyNames.ir_cydero_student => "87-103-57-112-115-112-87-102-118-105-89-61",
            AcademyNames.com_cytatec_student => "80-80-89-50-100-66-78-79-75-98-65-61",
            AcademyNames.com_zalvotia_student => "56-121-68-97-83-77-54-54-115-119-115-61",
            AcademyNames.ir_fenrevex_student => "118-72-76-67-54-52-57-97-52-110-81-61",
            AcademyNames.ir_fenvirio_student => "71-112-52-77-115-101-55-48-75-78-115-61",
            AcademyNames.ir_fenvirix_student => "103-113-87-90-87-78-68-73-103-67-77-61",
            AcademyNames.com_quanonia_student => "81-66-117-85-106-90-82-104-116-86-89-61",
            AcademyNames.ir_bradatix_student => "110-104-100-67-53-81-107-70-48-109-73-61",
            AcademyNames.ir_portal_bridatix_student => "118-120-106-111-57-82-90-72-113-100-81-61",
            AcademyNames.ir_nscom_jaltevik_student => "113-102-77-119-103-51-78-50-88-119-81-61",
            AcademyNames.com_elrolio_students => "51-101-114-90-76-104-71-120-53-116-65-61",
            AcademyNames.ir_net_talrodex_student => "77-89-102-48-116-81-82-67-74-65-89-61",
            AcademyNames.Ir_quasator_student => "89-117-76-77-116-49-102-114-50-84-99-61",
            _ => null
        };

        /// <summary>
        /// The slider is shown for the non-special build and, among special schools, only for
        /// MelviRa. All other schools fall to the default arm and get false. To enable it for
        /// another school, add an arm returning true.
        /// </summary>
        public static bool HasSlider => !IsSpecial || AcademyName switch
        {
            AcademyNames.MelviRa => true,
            _ => false,
        };
        /// <summary>
        /// True for every member except BRIMEVEL_Not_Special, including TestBRIMEVELSpecial and any
        /// value cast from an undefined number.
        /// </summary>
        public static bool IsSpecial => AcademyName != AcademyNames.BRIMEVEL_Not_Special;
        /// <summary>
        /// The explicit numbers, not the declaration order, identify each school: (AcademyNames)8
        /// yields MelroRo wherever that member sits in the list. No two members share a number.
        /// Every member except BRIMEVEL_Not_Special has its own arm in NumericCodedAcademyId. A
        /// number with no member still casts without error. For such a value IsSpecial is true,
        /// HasSlider is false and NumericCodedAcademyId returns null. Renumbering a member changes
        /// which school a given number maps to.
        /// </summary>
        public enum AcademyNames
        {
            /// <summary>
            /// Zero is the default of any enum, so an uninitialized AcademyNames variable or
            /// default(AcademyNames) lands here. It is the only member for which IsSpecial is
            /// false. Traced: with this value, !IsSpecial is true, so HasSlider returns true
            /// without evaluating its switch, and NumericCodedAcademyId falls to its discard arm
            /// and returns null.
            /// </summary>
            BRIMEVEL_Not_Special = 0,
            /// <summary>
            /// The only special member whose HasSlider arm returns true. Traced: with AcademyName =
            /// MelviRa, IsSpecial is true, so the || goes on to the switch, which matches this arm
            /// and yields true. For CyleLin the same path reaches the discard arm and yields false.
            /// </summary>
            MelviRa = 1,
            CyleLin = 2,
            CyroTor = 3,
            RenbeMex = 4,
            /// <summary>
            /// Numbers 5 and 6 are skipped, so casting either one gives an undefined value that is
            /// treated as special and has no coded id. Despite its name, this member gets no
            /// separate handling in this class: IsSpecial is true, HasSlider is false, and it has a
            /// coded id of its own like any other school.
            /// </summary>
            TestBRIMEVELSpecial = 7,
            MelroRo = 8,
            LorraVo = 9,
            WelroTec = 10,
            QuasaRix = 11,
            /// <summary>
            /// Numbers 12 through 15 are skipped. Casting any of them gives the same
            /// undefined-value result: special, no slider, and a null coded id.
            /// </summary>
            Garmeria = 16,
            JalnoDex = 17,
            ZenmeLio = 18,
            WelvoDor = 19,
            AlsaTix = 20,
            MelroLor = 21,
            Selveria = 22,
            Zalribex = 23,
            Quasavio = 24,
            Galdalia = 25,
            AllaRel = 26,
            ZenleRen = 27,
            SydaVio = 28,
            Meldalix = 29,
            Veldania = 30,
            /// <summary>
            /// The members from here on differ from those above only in spelling style. This class
            /// treats them all alike, keyed by number and matched by the arms of the
            /// NumericCodedAcademyId switch.
            /// </summary>
            ir_fenmerel_student = 31,
            com_velmerel_student = 32,
            com_ideal_student = 33,
            ir_beldevo_student = 34,
            ir_bravador_student = 35,
            ir_dorvalio_student = 36,
            com_belvidex_student = 37,
            ir_melberio_student = 38,
            ir_speaking_student = 39,
            com_zenbefen_student = 40,
            com_zenberen_student = 41,
            ir_calranor_student = 42,
            ir_quaberio_student = 43,
            com_quaralia_student = 44,
            ir_fenririo_student = 45,
            ir_galmero_student = 46,
            ac_diplomat_student = 47,
            ir_dalbenix_student = 48,
            com_prisavio_student = 49,
            ir_galtatix_student = 50,
            ir_galnevex_student = 51,
            ir_selsatix_student = 52,
            com_solbeza_student = 53,
            com_sysavex_student = 54,
            ir_evvenex_student = 55,
            ir_lorvinex_student = 56,
            ir_elvivia_student = 57,
            com_galbeza_student = 58,
            ir_pririvio_student = 59,
            ir_velretia_student = 60,
            ir_galrivo_student = 61,
            ir_dranovan_learner = 62,
            ir_evvetec_student = 63,
            ir_lorrinix_students = 64,
            com_talrovik_student = 65,
            com_dorlerex_students = 66,
            ir_dorsarel_student = 67,
            ir_weltavex_student = 68,
            com_garranex_student = 69,
            site_zalsavex_student = 70,
            ir_tortetix_student = 71,
            ir_brararen_student = 72,
            ir_cyritia_student = 73,
            ir_lanlator_student = 74,
            ir_cyvevex_student = 75,
            ir_obrilin_student = 76,
            org_galvedex_student = 77,
            com_obdevo_student = 78,
            ir_obrorix_student = 79,
            com_brivomex_student = 80,
            com_oblezo_student = 81,
            com_melvanex_student = 82,
            ir_jalrinor_student = 83,
            ir_fenlatro_student = 84,
            com_welrotix_student = 85,
            com_bravezo_student = 86,
            com_quavovik_student = 87,
            net_milania_student = 88,
            com_selrator_student = 89,
            com_welrabex_student = 90,
            ir_brinera_students = 91,
            org_pelmera_student = 92,
            ir_symeza_student = 93,
            ir_dormetec_student = 94,
            ir_cymera_student = 95,
            ir_prilenor_student = 96,
            ir_pelmetec_student = 97,
            ir_ixratro_student = 98,
            ir_cydero_student = 99,
            /// <summary>
            /// After 100 the numbering continues at 102, so 101 is undefined. (AcademyNames)101
            /// therefore counts as special, has no slider, and has a null coded id.
            /// </summary>
            com_cytatec_student = 100,
            com_zalvotia_student = 102,
            ir_fenrevex_student = 103,
            ir_fenvirio_student = 104,
            ir_fenvirix_student = 105,
            com_quanonia_student = 106,
            ir_bradatix_student = 107,
            ir_portal_bridatix_student = 108,
            ir_nscom_jaltevik_student = 109,
            com_elrolio_students = 110,
            ir_net_talrodex_student = 111,
            /// <summary>
            /// The highest defined number, and the initial value of AcademyName. Unless code
            /// reassigns the field, the build is special, HasSlider is false, and
            /// NumericCodedAcademyId returns this member's arm. A member added after this one needs
            /// an unused number and its own arm in NumericCodedAcademyId. Without that arm, the
            /// property returns null for it while IsSpecial still reports true.
            /// </summary>
            Ir_quasator_student = 112


        }

    }
}
