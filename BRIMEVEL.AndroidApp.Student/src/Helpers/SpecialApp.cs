/*
 * Selects one edition of the app through a static field and derives from it a fixed identifier
 * string and a flag for whether that edition is one of the generic ones. AcademyName holds the
 * choice. NumericCodedAcademyId switches over it and returns a string literal or null, and
 * IsSpecial compares it against two generic members. Neither property caches anything, so both
 * reflect whatever AcademyName holds when they are read, and assigning the field changes both
 * results from then on. The nested AcademyNames enum supplies the choices, with student editions
 * numbered from 0 and parent editions from 100001.
 */
namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// SpecialApp declares only static members and a nested enum, so it carries no per-instance
    /// state. Creating an instance gives access to nothing extra, and all code shares the one
    /// AcademyName value through the class name.
    /// </summary>
    public class SpecialApp
    {
        /// <summary>
        /// Public, static and not readonly, so any code can reassign it at run time, and no setter
        /// logic sits between the assignment and the two properties. Left unassigned, it holds
        /// Ir_quasator_student, so IsSpecial is true and NumericCodedAcademyId returns that
        /// member's literal. Because this field, not a constant, drives both properties, code that
        /// reads them before the field is set sees the results for this default, not for the
        /// edition assigned later.
        /// </summary>
        public static AcademyNames AcademyName = AcademyNames.Ir_quasator_student;
        /// <summary>
        /// The getter works out its answer again on each read by switching over the current
        /// AcademyName, and the result is never stored. Each case returns a literal chosen for that
        /// member, and several members share one literal. Two equal results from separate reads
        /// therefore do not prove that AcademyName held the same member both times.
        /// </summary>
        public static string NumericCodedAcademyId
        {
            get
            {
                // Every case ends in a return, so control never passes from one label to the next
                // and no break statements are needed. The cases follow neither the enum's numeric
                // order nor a strict student-then-parent grouping. Their order does not change the
                // result, because each label matches exactly one value. Listing the same member
                // twice is rejected at compile time, so a second case for a member can never
                // shadow the first.
                switch (AcademyName)
                {
                    case AcademyNames.MelviRa:
                        // MelviRa has value 1, the first member after BRIMEVEL_Not_Special. It
                        // opens the run of capitalised student-side names that ends with Veldania
                        // at 30, and none of these names has a counterpart member with a _parent
                        // suffix in the enum.
                        return "76-113-100-49-102-98-108-71-52-65-103-61";
                    case AcademyNames.CyleLin:
                        return "54-113-66-121-110-110-47-109-78-112-99-61";
                    case AcademyNames.CyroTor:
                        return "82-85-117-48-97-104-119-75-116-100-111-61";
                    case AcademyNames.JaldaVio2:
                        return "102-74-49-107-113-77-111-102-98-43-103-61";
                    case AcademyNames.JaldaVio1:
                        return "51-90-75-48-73-122-53-109-113-107-103-61";
                    case AcademyNames.RenbeMex:
                        return "121-87-114-71-80-72-79-106-102-116-115-61";
                    case AcademyNames.TestBRIMEVELSpecial:
                        // TestBRIMEVELSpecial gets its own case like any other member. It is not
                        // one of the two members IsSpecial excludes, so selecting it makes
                        // IsSpecial true exactly as a named edition would.
                        return "119-109-76-108-69-68-70-57-78-106-73-61";
                    case AcademyNames.MelroRo:
                        return "55-104-82-70-86-122-89-78-68-114-99-61";
                    case AcademyNames.LorraVo:
                        return "78-53-54-55-73-99-76-73-120-98-103-61";
                    case AcademyNames.WelneTo:
                        return "109-106-66-111-74-75-85-83-111-52-103-61";
                    case AcademyNames.IxreVio:
                        return "104-78-110-109-116-77-77-74-49-105-69-61";
                    case AcademyNames.RalriNia:
                        return "114-84-121-65-105-104-56-83-76-54-103-61";
                    case AcademyNames.IDEAL_PelveLin:
                        return "55-49-83-77-67-84-51-119-67-112-103-61";
                    case AcademyNames.WelroTec:
                        return "87-87-107-56-97-75-87-71-51-122-48-61";
                    case AcademyNames.QuasaRix:
                        return "83-73-80-79-112-51-51-50-107-114-52-61";
                    case AcademyNames.Garmeria:
                        return "82-116-43-69-102-82-76-122-112-110-65-61";
                    case AcademyNames.JalnoDex:
                        return "97-50-105-56-111-122-56-86-50-90-119-61";
                    case AcademyNames.ZenmeLio:
                        return "54-106-112-97-106-104-100-54-88-69-56-61";
                    case AcademyNames.WelvoDor:
                        return "120-107-71-56-108-76-71-122-89-107-52-61";
                    case AcademyNames.AlsaTix:
                        return "43-81-122-84-74-86-73-82-76-98-48-61";
                    case AcademyNames.MelroLor:
                        return "105-43-57-76-115-69-54-49-113-82-111-61";
                    case AcademyNames.Selveria:
                        return "75-67-70-111-122-66-121-122-51-87-65-61";
                    case AcademyNames.Zalribex:
                        return "104-120-102-122-115-103-114-65-80-106-115-61";
                    case AcademyNames.Quasavio:
                        return "100-112-85-54-114-68-81-121-76-47-103-61";
                    case AcademyNames.Galdalia:
                        return "122-115-72-121-56-49-105-71-52-43-52-61";
                    case AcademyNames.AllaRel:
                        return "49-103-68-100-118-53-105-122-71-111-111-61";
                    case AcademyNames.ZenleRen:
                        return "106-68-120-48-116-111-80-84-103-69-81-61";
                    case AcademyNames.SydaVio:
                        return "109-116-121-88-56-117-55-86-77-118-89-61";
                    case AcademyNames.Meldalix:
                        return "52-43-50-122-70-72-51-121-83-111-52-61";
                    case AcademyNames.Veldania:
                        return "87-43-108-109-77-70-104-112-113-113-81-61";
                    case AcademyNames.ir_fenmerel_student:
                        // ir_fenmerel_student, value 31, is the first of the lowercase,
                        // underscore-separated student names. From here on, many student members
                        // have a _parent member further down the enum that returns the same
                        // literal, as ir_fenmerel_student_parent does at its own case.
                        return "74-111-81-106-101-100-55-114-79-88-99-61";
                    case AcademyNames.ac_diplomat_student:
                        return "75-121-83-98-54-112-111-68-47-110-73-61";
                    case AcademyNames.ir_galmero_student:
                        return "118-66-68-108-53-83-115-79-87-77-69-61";
                    case AcademyNames.com_velmerel_student:
                        return "81-105-76-76-117-99-122-115-56-55-115-61";
                    case AcademyNames.ir_beldevo_student:
                        return "82-73-107-73-109-79-47-120-101-87-119-61";
                    case AcademyNames.ir_bravador_student:
                        return "54-102-81-55-104-86-101-82-55-122-65-61";
                    case AcademyNames.ir_dorvalio_student:
                        return "89-51-81-55-53-81-73-100-90-57-119-61";
                    case AcademyNames.com_quaralia_student:
                        return "78-105-76-55-50-53-98-52-119-119-77-61";
                    case AcademyNames.ir_speaking_student:
                        return "97-88-73-121-71-114-105-117-75-116-81-61";
                    case AcademyNames.ir_melberio_student:
                        return "115-47-109-73-97-81-77-122-99-72-48-61";
                    case AcademyNames.com_zenbefen_student:
                        return "84-83-98-108-110-56-75-75-56-121-48-61";
                    case AcademyNames.com_zenberen_student:
                        return "73-88-120-56-82-108-86-83-78-118-77-61";
                    case AcademyNames.ir_calranor_student:
                        return "49-78-53-70-117-82-73-111-106-77-65-61";
                    case AcademyNames.ir_quaberio_student:
                        return "114-56-121-82-70-85-98-86-55-88-48-61";
                    case AcademyNames.com_belvidex_student:
                        return "115-90-65-53-43-87-106-80-103-97-89-61";
                    case AcademyNames.ir_fenririo_student:
                        return "73-115-65-56-101-47-79-101-108-108-103-61";
                    case AcademyNames.ir_dalbenix_student:
                        return "88-50-90-121-73-56-49-65-56-89-107-61";
                    case AcademyNames.com_prisavio_student:
                        return "47-75-89-81-100-109-50-54-57-101-81-61";
                    // A parent edition returns the same string as its student edition, as
                    // ir_dalbenix_student does above. Callers therefore cannot tell the two
                    // editions apart from this identifier alone and must read AcademyName for
                    // that.
                    case AcademyNames.ir_dalbenix_student_parent:
                        return "88-50-90-121-73-56-49-65-56-89-107-61";
                    case AcademyNames.com_prisavio_student_parent:
                        return "47-75-89-81-100-109-50-54-57-101-81-61";
                    case AcademyNames.ir_calranor_student_parent:
                        return "49-78-53-70-117-82-73-111-106-77-65-61";
                    // Parent_Not_Special_parent has an identifier here, unlike Parent_Not_Special
                    // and BRIMEVEL_Not_Special, which fall through to null below.
                    case AcademyNames.Parent_Not_Special_parent:
                        return "116-51-87-80-49-87-87-68-120-82-85-61";
                    // This string is the same one MelroLor returns, although the names differ. The
                    // same holds for ir_ixrovan_student_parent and WelvoDor,
                    // com_ideal_student_parent and IDEAL_PelveLin, and com_solteria_student and
                    // com_selrator_student. An identifier is therefore not a unique key back to a
                    // single enum member, and any reverse lookup from string to name would be
                    // ambiguous.
                    case AcademyNames.com_obvarex_student_parent:
                        return "105-43-57-76-115-69-54-49-113-82-111-61";
                    case AcademyNames.ir_galtatix_student:
                        // From here the student and parent cases for one stem often sit next to
                        // each other and return identical literals. Editing one literal without
                        // the other would give the two editions of that stem different
                        // identifiers.
                        return "112-53-99-90-74-101-51-69-52-106-119-61";
                    case AcademyNames.ir_galtatix_student_parent:
                        return "112-53-99-90-74-101-51-69-52-106-119-61";
                    case AcademyNames.ir_selsatix_student:
                        return "68-79-104-98-43-52-52-116-57-80-85-61";
                    case AcademyNames.ir_selsatix_student_parent:
                        return "68-79-104-98-43-52-52-116-57-80-85-61";
                    case AcademyNames.ir_bravador_student_parent:
                        return "54-102-81-55-104-86-101-82-55-122-65-61";
                    case AcademyNames.com_solbeza_student:
                        return "110-112-66-87-88-57-100-76-51-100-81-61";
                    case AcademyNames.com_solbeza_student_parent:
                        return "110-112-66-87-88-57-100-76-51-100-81-61";
                    case AcademyNames.com_sysavex_student:
                        return "105-77-66-113-66-113-72-73-49-67-111-61";
                    case AcademyNames.com_sysavex_student_parent:
                        return "105-77-66-113-66-113-72-73-49-67-111-61";
                    case AcademyNames.ir_evvenex_student:
                        return "55-69-77-86-74-50-79-112-106-111-119-61";
                    case AcademyNames.ir_evvenex_student_parent:
                        return "55-69-77-86-74-50-79-112-106-111-119-61";
                    case AcademyNames.ir_lorvinex_student:
                        return "87-73-86-85-70-54-111-100-82-86-119-61";
                    case AcademyNames.ir_lorvinex_student_parent:
                        return "87-73-86-85-70-54-111-100-82-86-119-61";
                    case AcademyNames.com_ideal_student_parent:
                        return "55-49-83-77-67-84-51-119-67-112-103-61";
                    case AcademyNames.ir_elvivia_student:
                        return "54-69-120-67-89-113-65-120-70-79-115-61";
                    case AcademyNames.ir_elvivia_student_parent:
                        return "54-69-120-67-89-113-65-120-70-79-115-61";
                    case AcademyNames.com_galbeza_student:
                        return "52-79-111-103-77-112-85-110-76-70-73-61";
                    case AcademyNames.com_galbeza_student_parent:
                        return "52-79-111-103-77-112-85-110-76-70-73-61";
                    case AcademyNames.ir_pririvio_student:
                        return "108-103-111-112-82-106-107-57-110-55-65-61";
                    case AcademyNames.ir_pririvio_student_parent:
                        return "108-103-111-112-82-106-107-57-110-55-65-61";
                    case AcademyNames.ir_velretia_student:
                        return "66-117-67-108-98-56-101-72-105-88-69-61";
                    case AcademyNames.ir_velretia_student_parent:
                        return "66-117-67-108-98-56-101-72-105-88-69-61";
                    case AcademyNames.ir_dranovan_learner:
                        // The stem here ends in learner rather than student, and its parent member
                        // keeps that ending as ir_dranovan_learner_parent. Student and parent
                        // members are tied together in this switch only by returning equal
                        // literals.
                        return "54-107-114-52-112-49-73-79-121-105-65-61";
                    case AcademyNames.ir_dranovan_learner_parent:
                        return "54-107-114-52-112-49-73-79-121-105-65-61";
                    case AcademyNames.ir_evvetec_student:
                        return "120-50-101-114-99-47-109-65-74-102-77-61";
                    case AcademyNames.ir_evvetec_student_parent:
                        return "120-50-101-114-99-47-109-65-74-102-77-61";
                    case AcademyNames.ir_raldatec_student:
                        return "104-106-67-55-52-68-85-82-80-108-65-61";
                    case AcademyNames.ir_galnevex_student:
                        return "119-89-118-79-100-82-78-56-70-116-119-61";
                    case AcademyNames.com_selrator_student:
                        // com_selrator_student, com_selrator_student_parent and
                        // com_solteria_student all return this same literal, so three members map
                        // to one identifier.
                        return "121-67-119-116-76-101-117-74-79-81-85-61";
                    case AcademyNames.com_welrabex_student:
                        return "120-80-84-87-74-116-55-77-70-122-107-61";
                    case AcademyNames.net_milania_student:
                        return "121-86-115-119-117-112-108-110-112-79-115-61";
                    case AcademyNames.ir_brinera_students:
                        // The stem here ends in students, plural, and ir_brinera_students_parent
                        // keeps the plural. The endings student, students and learner all occur,
                        // so pairing a student member with its parent member by name means
                        // matching the whole stem rather than assuming a fixed _student ending.
                        return "114-89-101-50-88-98-104-116-68-101-115-61";
                    case AcademyNames.com_bravezo_student:
                        return "67-56-84-112-73-75-51-70-48-51-99-61";
                    case AcademyNames.com_melvanex_student:
                        return "87-117-77-48-102-106-106-72-84-66-89-61";
                    case AcademyNames.ir_brinera_students_parent:
                        return "114-89-101-50-88-98-104-116-68-101-115-61";
                    case AcademyNames.com_welrabex_student_parent:
                        return "120-80-84-87-74-116-55-77-70-122-107-61";
                    case AcademyNames.com_selrator_student_parent:
                        return "121-67-119-116-76-101-117-74-79-81-85-61";
                    case AcademyNames.net_milania_student_parent:
                        return "121-86-115-119-117-112-108-110-112-79-115-61";
                    case AcademyNames.com_bravezo_student_parent:
                        return "67-56-84-112-73-75-51-70-48-51-99-61";
                    case AcademyNames.com_quavovik_student:
                        return "55-105-76-103-49-119-65-122-106-65-65-61";
                    case AcademyNames.com_quavovik_student_parent:
                        return "55-105-76-103-49-119-65-122-106-65-65-61";
                    case AcademyNames.ir_dorsarel_student:
                        // ir_dorsarel_student has value 70. Its parent case sits much lower in the
                        // switch, so the pairing depends on the two literals being kept equal by
                        // hand, not on where the cases are placed.
                        return "82-86-111-114-107-55-68-79-116-49-81-61";
                    case AcademyNames.ir_lorrinix_students:
                        return "68-97-55-88-49-105-82-57-50-120-111-61";
                    case AcademyNames.ir_lorrinix_students_parent:
                        return "68-97-55-88-49-105-82-57-50-120-111-61";
                    case AcademyNames.com_talrovik_student:
                        return "120-79-81-67-48-110-83-66-109-84-85-61";
                    case AcademyNames.com_talrovik_student_parent:
                        return "120-79-81-67-48-110-83-66-109-84-85-61";
                    case AcademyNames.org_pelmera_student:
                        return "74-99-70-72-103-43-109-43-57-68-89-61";
                    case AcademyNames.com_dorlerex_students:
                        return "90-87-48-103-53-56-48-116-98-72-111-61";
                    case AcademyNames.com_dorlerex_students_parent:
                        return "90-87-48-103-53-56-48-116-98-72-111-61";
                    case AcademyNames.ir_weltavex_student:
                        return "52-67-53-113-89-122-80-118-104-75-69-61";
                    case AcademyNames.com_garranex_student:
                        return "110-84-77-115-86-54-80-112-97-105-89-61";
                    case AcademyNames.com_garranex_student_parent:
                        return "110-84-77-115-86-54-80-112-97-105-89-61";
                    case AcademyNames.ir_weltavex_student_parent:
                        return "52-67-53-113-89-122-80-118-104-75-69-61";
                    case AcademyNames.ir_galrivo_student:
                        // ir_galrivo_student, value 77, has no parent member in the enum, so no
                        // second case has to be kept in step with this one.
                        return "48-85-109-55-115-77-48-79-56-57-115-61";
                    case AcademyNames.site_zalsavex_student:
                        return "47-52-106-88-81-54-82-105-47-105-69-61";
                    case AcademyNames.site_zalsavex_student_parent:
                        return "47-52-106-88-81-54-82-105-47-105-69-61";
                    case AcademyNames.ir_tortetix_student:
                        return "119-87-110-49-117-83-51-68-112-99-103-61";
                    case AcademyNames.ir_tortetix_student_parent:
                        return "119-87-110-49-117-83-51-68-112-99-103-61";
                    case AcademyNames.ir_cyritia_student:
                        return "51-48-78-119-85-81-70-88-114-48-107-61";
                    case AcademyNames.com_ixmerix_student:
                        // com_ixmerix_student has no parent member in the enum, and its case
                        // stands alone.
                        return "121-122-117-117-85-57-101-85-118-119-85-61";
                    case AcademyNames.ir_cyritia_student_parent:
                        return "51-48-78-119-85-81-70-88-114-48-107-61";
                    case AcademyNames.ir_cyvevex_student:
                        return "110-110-89-111-115-81-105-76-89-117-85-61";
                    case AcademyNames.ir_cyvevex_student_parent:
                        return "110-110-89-111-115-81-105-76-89-117-85-61";
                    case AcademyNames.com_obdevo_student:
                        return "117-67-77-100-65-101-73-102-81-70-52-61";
                    case AcademyNames.org_galvedex_student:
                        return "121-90-118-110-50-79-66-80-121-109-81-61";
                    case AcademyNames.ir_obrilin_student:
                        return "101-48-84-82-113-80-121-116-111-47-99-61";
                    case AcademyNames.ir_lanlator_student:
                        return "85-84-49-80-115-100-118-57-71-110-73-61";
                    case AcademyNames.ir_lanlator_student_parent:
                        return "85-84-49-80-115-100-118-57-71-110-73-61";
                    case AcademyNames.ir_obrilin_student_parent:
                        return "101-48-84-82-113-80-121-116-111-47-99-61";
                    case AcademyNames.com_obdevo_student_parent:
                        return "117-67-77-100-65-101-73-102-81-70-52-61";
                    case AcademyNames.ir_obrorix_student:
                        return "101-78-89-53-52-68-84-72-68-75-119-61";
                    case AcademyNames.ir_obrorix_student_parent:
                        return "101-78-89-53-52-68-84-72-68-75-119-61";
                    case AcademyNames.com_brivomex_student:
                        return "113-75-82-115-50-71-74-71-69-75-111-61";
                    case AcademyNames.com_brivomex_student_parent:
                        return "113-75-82-115-50-71-74-71-69-75-111-61";
                    case AcademyNames.ir_dorsarel_student_parent:
                        return "82-86-111-114-107-55-68-79-116-49-81-61";
                    case AcademyNames.com_oblezo_student:
                        return "114-106-90-105-87-43-90-105-74-76-99-61";
                    case AcademyNames.com_oblezo_student_parent:
                        return "114-106-90-105-87-43-90-105-74-76-99-61";
                    case AcademyNames.ir_symeza_student:
                        return "75-108-76-102-51-122-55-84-85-111-52-61";
                    case AcademyNames.ir_jalrinor_student:
                        return "79-48-55-102-84-70-77-54-108-55-77-61";
                    case AcademyNames.ir_fenlatro_student:
                        return "122-104-53-54-66-66-82-113-107-47-99-61";
                    case AcademyNames.com_welrotix_student:
                        return "82-75-102-43-103-48-113-76-81-49-111-61";
                    case AcademyNames.ir_brararen_student:
                        return "65-104-102-101-121-76-74-105-47-81-73-61";
                    case AcademyNames.ir_fenmerel_student_parent:
                        return "74-111-81-106-101-100-55-114-79-88-99-61";
                    case AcademyNames.ir_ixrovan_student_parent:
                        return "120-107-71-56-108-76-71-122-89-107-52-61";
                    case AcademyNames.ir_galnevex_student_parent:
                        return "119-89-118-79-100-82-78-56-70-116-119-61";
                    case AcademyNames.ir_fenlatro_student_parent:
                        return "122-104-53-54-66-66-82-113-107-47-99-61";
                    case AcademyNames.com_melvanex_student_parent:
                        return "87-117-77-48-102-106-106-72-84-66-89-61";
                    case AcademyNames.com_welrotix_student_parent:
                        return "82-75-102-43-103-48-113-76-81-49-111-61";
                    case AcademyNames.ir_jalrinor_student_parent:
                        return "79-48-55-102-84-70-77-54-108-55-77-61";
                    case AcademyNames.ir_brararen_student_parent:
                        return "65-104-102-101-121-76-74-105-47-81-73-61";
                    case AcademyNames.org_pelmera_student_parent:
                        return "74-99-70-72-103-43-109-43-57-68-89-61";
                    case AcademyNames.ir_symeza_student_parent:
                        return "75-108-76-102-51-122-55-84-85-111-52-61";
                    case AcademyNames.org_galvedex_student_parent:
                        return "121-90-118-110-50-79-66-80-121-109-81-61";
                    case AcademyNames.ir_cymera_student:
                        return "109-101-53-103-119-120-98-48-83-114-103-61";
                    case AcademyNames.ir_dormetec_student:
                        return "48-78-103-72-87-116-75-86-50-118-85-61";
                    case AcademyNames.ir_dormetec_student_parent:
                        return "48-78-103-72-87-116-75-86-50-118-85-61";
                    case AcademyNames.ir_cymera_student_parent:
                        return "109-101-53-103-119-120-98-48-83-114-103-61";
                    case AcademyNames.ir_prilenor_student:
                        return "101-114-112-97-120-119-121-85-66-75-73-61";
                    case AcademyNames.ir_prilenor_student_parent:
                        return "101-114-112-97-120-119-121-85-66-75-73-61";
                    case AcademyNames.ir_pelmetec_student:
                        return "51-77-122-101-83-100-110-74-86-73-69-61";
                    case AcademyNames.ir_pelmetec_student_parent:
                        return "51-77-122-101-83-100-110-74-86-73-69-61";
                    case AcademyNames.ir_ixratro_student:
                        return "74-83-75-67-118-73-73-69-70-83-115-61";
                    case AcademyNames.com_cytatec_student:
                        return "80-80-89-50-100-66-78-79-75-98-65-61";
                    case AcademyNames.com_cytatec_student_parent:
                        return "80-80-89-50-100-66-78-79-75-98-65-61";
                    case AcademyNames.ir_cydero_student:
                        return "87-103-57-112-115-112-87-102-118-105-89-61";
                    case AcademyNames.ir_cydero_student_parent:
                        return "87-103-57-112-115-112-87-102-118-105-89-61";
                    case AcademyNames.ir_ixratro_student_parent:
                        return "74-83-75-67-118-73-73-69-70-83-115-61";
                    case AcademyNames.com_zalvotia_student:
                        return "56-121-68-97-83-77-54-54-115-119-115-61";
                    case AcademyNames.com_zalvotia_student_parent:
                        return "56-121-68-97-83-77-54-54-115-119-115-61";
                    case AcademyNames.com_quanonia_student:
                        return "81-66-117-85-106-90-82-104-116-86-89-61";
                    case AcademyNames.com_quanonia_student_parent:
                        return "81-66-117-85-106-90-82-104-116-86-89-61";
                    // From com_solteria_student, value 104, through Ir_quasator_student, value
                    // 118, no student member has a parent member in the enum. Each of these
                    // members has exactly one case, and selecting any of them cannot be matched by
                    // a parent edition of the same stem.
                    case AcademyNames.com_solteria_student:
                        return "121-67-119-116-76-101-117-74-79-81-85-61";
                    case AcademyNames.ir_soldalor_student:
                        return "108-66-117-53-86-107-73-65-112-117-48-61";
                    case AcademyNames.ir_bradatix_student:
                        return "110-104-100-67-53-81-107-70-48-109-73-61";
                    case AcademyNames.ir_mivitro_student:
                        return "99-52-80-73-72-68-73-80-119-83-103-61";
                    case AcademyNames.ir_evrora_student:
                        return "86-49-68-71-98-97-48-69-106-56-103-61";
                    case AcademyNames.ir_galvinia_edu_student:
                        return "85-65-72-78-54-100-102-122-115-80-103-61";
                    case AcademyNames.ir_nscom_jaltevik_student:
                        return "113-102-77-119-103-51-78-50-88-119-81-61";
                    case AcademyNames.ir_net_talrodex_student:
                        return "77-89-102-48-116-81-82-67-74-65-89-61";
                    case AcademyNames.ir_quadabex_student:
                        return "72-84-56-75-113-70-55-97-88-122-119-61";
                    case AcademyNames.com_valribex_student:
                        return "98-85-79-75-113-66-109-70-83-47-65-61";
                    case AcademyNames.ir_bradaren_student:
                        return "53-111-72-114-118-98-89-77-66-72-56-61";
                    case AcademyNames.com_sybeto_student:
                        return "110-82-69-81-51-111-76-121-112-79-111-61";
                    case AcademyNames.com_elrolio_students:
                        return "51-101-114-90-76-104-71-120-53-116-65-61";
                    case AcademyNames.ir_fenvirix_student:
                        return "103-113-87-90-87-78-68-73-103-67-77-61";
                    case AcademyNames.Ir_quasator_student:
                        return "89-117-76-77-116-49-102-114-50-84-99-61";
                    // Reached only by BRIMEVEL_Not_Special, Parent_Not_Special and any enum member
                    // added later without a matching case. A new member left out of the switch
                    // compiles without warning and silently yields null, so every addition to the
                    // enum needs a case here as well. Callers must handle null, which is the
                    // normal result for the generic student and parent editions.
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// IsSpecial only tests for inequality with two named members. It neither checks a numeric
        /// range nor consults NumericCodedAcademyId. Any other value gives true, including an
        /// integer cast to AcademyNames that names no member, such as (AcademyNames)500, for which
        /// NumericCodedAcademyId falls to its default and returns null. IsSpecial being true
        /// therefore does not guarantee a non-null identifier.
        /// </summary>
        public static bool IsSpecial
        {
            get
            {
                // With the default Ir_quasator_student (118) both comparisons hold and the result
                // is true. With BRIMEVEL_Not_Special (0) the first comparison fails, &&
                // short-circuits, and the result is false without the second check. With
                // Parent_Not_Special (100001) the first comparison holds and the second fails, so
                // the result is again false.
                return AcademyName != AcademyNames.BRIMEVEL_Not_Special && AcademyName != AcademyNames.Parent_Not_Special;
            }
        }
        /// <summary>
        /// Members are numbered implicitly, so a member's numeric value depends on its position.
        /// Student-side names run from BRIMEVEL_Not_Special = 0 up to Ir_quasator_student = 118.
        /// Parent-side names start at Parent_Not_Special = 100001 and count up by one, so
        /// ir_dalbenix_student_parent is 100002 and com_quanonia_student_parent is 100062. If these
        /// numbers are ever stored or compared as integers, inserting or reordering a member shifts
        /// every later value in its block. Appending at the end of the relevant block keeps
        /// existing numbers stable.
        /// </summary>
        public enum AcademyNames
        {
            /// <summary>
            /// As the member with value 0, this is default(AcademyNames). Any AcademyNames variable
            /// or field that was never assigned holds BRIMEVEL_Not_Special. AcademyName avoids that
            /// state only because of its initializer.
            /// </summary>
            BRIMEVEL_Not_Special,
            MelviRa,
            CyleLin,
            CyroTor,
            /// <summary>
            /// JaldaVio2 is declared before JaldaVio1 and so has the lower value, 4 against 5. The
            /// digit in a name says nothing about its numeric value.
            /// </summary>
            JaldaVio2,
            JaldaVio1,
            RenbeMex,
            TestBRIMEVELSpecial,
            MelroRo,
            LorraVo,
            WelneTo,
            IxreVio,
            RalriNia,
            IDEAL_PelveLin,
            WelroTec,
            QuasaRix,
            Garmeria,
            JalnoDex,
            ZenmeLio,
            WelvoDor,
            AlsaTix,
            MelroLor,
            Selveria,
            Zalribex,
            Quasavio,
            Galdalia,
            AllaRel,
            ZenleRen,
            SydaVio,
            Meldalix,
            Veldania,
            ir_fenmerel_student,
            ac_diplomat_student,
            ir_galmero_student,
            com_velmerel_student,
            ir_beldevo_student,
            ir_bravador_student,
            ir_dorvalio_student,
            com_quaralia_student,
            ir_speaking_student,
            ir_melberio_student,
            com_zenbefen_student,
            com_zenberen_student,
            ir_calranor_student,
            ir_quaberio_student,
            com_belvidex_student,
            ir_fenririo_student,
            ir_dalbenix_student,
            com_prisavio_student,
            ir_galtatix_student,
            ir_selsatix_student,
            com_solbeza_student,
            com_sysavex_student,
            ir_evvenex_student,
            ir_lorvinex_student,
            ir_elvivia_student,
            com_galbeza_student,
            ir_pririvio_student,
            ir_velretia_student,
            /// <summary>
            /// ir_dranovan_learner has value 59, following ir_velretia_student at 58. The different
            /// ending does not affect its numbering.
            /// </summary>
            ir_dranovan_learner,
            ir_evvetec_student,
            ir_raldatec_student,
            ir_galnevex_student,
            com_selrator_student,
            com_welrabex_student,
            net_milania_student,
            ir_brinera_students,
            com_bravezo_student,
            com_melvanex_student,
            com_quavovik_student,
            ir_dorsarel_student,
            ir_lorrinix_students,
            com_talrovik_student,
            org_pelmera_student,
            com_dorlerex_students,
            ir_weltavex_student,
            com_garranex_student,
            ir_galrivo_student,
            site_zalsavex_student,
            ir_tortetix_student,
            ir_cyritia_student,
            com_ixmerix_student,
            ir_cyvevex_student,
            com_obdevo_student,
            org_galvedex_student,
            ir_obrilin_student,
            ir_lanlator_student,
            ir_obrorix_student,
            com_brivomex_student,
            com_oblezo_student,
            ir_symeza_student,
            ir_jalrinor_student,
            ir_fenlatro_student,
            com_welrotix_student,
            ir_brararen_student,
            ir_cymera_student,
            ir_dormetec_student,
            ir_prilenor_student,
            ir_pelmetec_student,
            ir_ixratro_student,
            com_cytatec_student,
            ir_cydero_student,
            com_zalvotia_student,
            com_quanonia_student,
            com_solteria_student,
            ir_soldalor_student,
            ir_bradatix_student,
            ir_mivitro_student,
            ir_evrora_student,
            ir_galvinia_edu_student,
            ir_nscom_jaltevik_student,
            ir_net_talrodex_student,
            ir_quadabex_student,
            com_valribex_student,
            ir_bradaren_student,
            com_sybeto_student,
            com_elrolio_students,
            ir_fenvirix_student,
            /// <summary>
            /// Ir_quasator_student is the last student-side member and the field's initial value. A
            /// student member appended after it would take 119 and still sit far below the explicit
            /// 100001 that starts the parent block, so the two ranges stay apart.
            /// </summary>
            Ir_quasator_student,
            /// <summary>
            /// The explicit value separates the parent block from the student block, so a numeric
            /// check such as value &gt;= 100001 distinguishes parent editions from student
            /// editions. Removing the assignment would renumber this and every following member to
            /// continue from 119, merging the two ranges. Like BRIMEVEL_Not_Special, this member makes
            /// IsSpecial false and NumericCodedAcademyId null.
            /// </summary>
            Parent_Not_Special = 100001,
            ir_dalbenix_student_parent,
            com_prisavio_student_parent,
            ir_calranor_student_parent,
            /// <summary>
            /// Parent_Not_Special_parent has value 100004. IsSpecial does not exclude it, so it
            /// yields true and a non-null identifier. Despite its name, it behaves as a specific
            /// edition and not like the generic Parent_Not_Special.
            /// </summary>
            Parent_Not_Special_parent,
            /// <summary>
            /// com_obvarex_student_parent, value 100005, has no student member with the same stem,
            /// so no com_obvarex_student case exists to pair with it.
            /// </summary>
            com_obvarex_student_parent,
            ir_galtatix_student_parent,
            ir_selsatix_student_parent,
            ir_bravador_student_parent,
            com_solbeza_student_parent,
            com_sysavex_student_parent,
            ir_evvenex_student_parent,
            ir_lorvinex_student_parent,
            /// <summary>
            /// com_ideal_student_parent, value 100014, has no student member named
            /// com_ideal_student. Its only link to a student-side member is the literal it shares
            /// in the switch.
            /// </summary>
            com_ideal_student_parent,
            ir_elvivia_student_parent,
            com_galbeza_student_parent,
            ir_pririvio_student_parent,
            ir_velretia_student_parent,
            ir_dranovan_learner_parent,
            ir_evvetec_student_parent,
            ir_brinera_students_parent,
            com_welrabex_student_parent,
            com_selrator_student_parent,
            net_milania_student_parent,
            com_bravezo_student_parent,
            com_quavovik_student_parent,
            ir_lorrinix_students_parent,
            com_talrovik_student_parent,
            com_dorlerex_students_parent,
            com_garranex_student_parent,
            ir_weltavex_student_parent,
            site_zalsavex_student_parent,
            ir_tortetix_student_parent,
            ir_cyritia_student_parent,
            ir_cyvevex_student_parent,
            ir_lanlator_student_parent,
            ir_obrilin_student_parent,
            com_obdevo_student_parent,
            ir_obrorix_student_parent,
            com_brivomex_student_parent,
            ir_dorsarel_student_parent,
            com_oblezo_student_parent,
            ir_fenmerel_student_parent,
            /// <summary>
            /// ir_ixrovan_student_parent, value 100044, has no student member with the same stem.
            /// Like com_obvarex_student_parent, it takes its literal from a capitalised
            /// student-side member.
            /// </summary>
            ir_ixrovan_student_parent,
            ir_galnevex_student_parent,
            ir_fenlatro_student_parent,
            com_melvanex_student_parent,
            com_welrotix_student_parent,
            ir_jalrinor_student_parent,
            ir_brararen_student_parent,
            org_pelmera_student_parent,
            ir_symeza_student_parent,
            org_galvedex_student_parent,
            ir_dormetec_student_parent,
            ir_cymera_student_parent,
            ir_prilenor_student_parent,
            ir_pelmetec_student_parent,
            com_cytatec_student_parent,
            ir_cydero_student_parent,
            ir_ixratro_student_parent,
            com_zalvotia_student_parent,
            /// <summary>
            /// com_quanonia_student_parent is the last parent member. A parent member appended
            /// after it would take 100063. Without a case of its own, that new member would make
            /// IsSpecial true while NumericCodedAcademyId returns null.
            /// </summary>
            com_quanonia_student_parent
        }
    }
}
