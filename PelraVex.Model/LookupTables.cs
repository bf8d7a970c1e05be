/*
 * Supplies fixed integer arrays from instance methods that take no arguments and read no fields,
 * so every LookupTables instance yields the same contents and the method name alone picks the
 * table. The methods do not call one another and share no state, so call order does not matter.
 * Lengths run from one entry to thirty-two, and values range from two digits to seven. A caller
 * must therefore check Length before indexing and must not assume a table fits a narrower type
 * than int.
 */
namespace PelraVex.Model
{
    /// <summary>
    /// Fixed integer tables. Each call builds and returns a new array, so a caller that changes the
    /// returned array affects nothing else.
    /// </summary>
    internal class LookupTables
    {
        /// <summary>
        /// Every method below follows the same pattern and takes no input; the lengths of the
        /// tables differ.
        /// </summary>
        internal int[] LookupTable07() => new int[] { 2745, 2073, 2409 };

        /// <summary>
        /// Seven entries, valid indexes 0 through 6. The value 7466 appears at both index 0 and
        /// index 2, so Array.IndexOf(table, 7466) returns 0 and never reaches the second copy. Each
        /// call allocates, so a caller that indexes in a loop should keep one returned array in a
        /// local rather than calling again on every step.
        /// </summary>
        internal int[] LookupTable17() => new int[] { 7466, 7194, 7466, 6922, 5290, 6650, 7670 };

        /// <summary>
        /// Eight entries with two repeated pairs: 6268 at indexes 0 and 2, and 5812 at indexes 3
        /// and 7.
        /// </summary>
        internal int[] LookupTable19() => new int[] { 6268, 6040, 6268, 5812, 4843, 6952, 6439, 5812 };

        internal int[] LookupTable15() => new int[] { 1275, 1605, 1575, 1680 };

        /// <summary>
        /// Every value here is above 65535, the smallest being 139933, so narrowing an entry to
        /// short or ushort would lose bits and the full int range is needed.
        /// </summary>
        internal int[] LookupTable22() => new int[] { 224031, 227419, 267081, 164216, 139933, 231213, 197151, 148130, 228217, 220209 };

        /// <summary>
        /// Eighteen entries. Indexes 10 to 12 hold four-digit values (3373 twice, then 3823), while
        /// every other entry has six or seven digits.
        /// </summary>
        internal int[] LookupTable63() => new int[] { 899503, 899818, 1316608, 1132513, 1165723, 1140613, 898648, 1718638, 1054573, 1575673, 3373, 3373, 3823, 1466773, 1415293, 1187233, 951973, 995488 };

        internal int[] LookupTable13() => new int[] { 2803056, 2704672, 1718424, 2011082, 1918890 };

        internal int[] LookupTable55() => new int[] { 3875, 5585, 6668, 5813, 5927, 6383, 6554, 6953 };

        internal int[] LookupTable59() => new int[] { 1159751, 1145495, 1160851, 930819, 1142679, 1120063, 1004739, 1589939 };

        internal int[] LookupTable23() => new int[] { 1205996, 1163668, 796184, 1155047, 889905, 865263, 825599 };

        /// <summary>
        /// Fifteen entries. 2085 sits at indexes 3 and 7 and 1248 at indexes 6 and 12, so an entry
        /// is identified by its position, not its value.
        /// </summary>
        internal int[] LookupTable05() => new int[] { 2382 ,2760 ,3138 ,2085 ,2787 ,3084 ,1248 ,2085 ,3003 ,2706 ,2733 ,2922 ,1248 ,1923 ,3192 };

        internal int[] LookupTable29() => new int[] { 9014 ,10394 ,10394 ,10026 ,9750 ,9198 ,9014 ,10762 ,9750 ,10302 ,10210 ,4414 ,9474 ,10302 ,10210 ,10762 ,4230 ,11038 ,10302 ,9474 ,9474 ,4690 };

        internal int[] LookupTable27() => new int[] { 4616 ,5321 ,5321 ,5133 ,4992 ,4710 ,4616 ,5509 ,4992 ,5274 ,5227 ,2266 ,5697 ,2172 ,4851 ,5274 ,5227 ,5509 ,2172 ,5650 ,5274 ,4851 ,4851 };

        internal int[] LookupTable32() => new int[] { 4177 ,9072 ,9962 ,10407 };

        internal int[] LookupTable36() => new int[] { 2050 ,4690 ,5086 ,4910 ,4866 };

        /// <summary>
        /// Only one entry, so index 0 is the only valid index, and reading [1] throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal int[] LookupTable61() => new int[] { 1185 };

        /// <summary>
        /// Fourteen entries. Index 10 holds 481, the single entry below 1000.
        /// </summary>
        internal int[] LookupTable62() => new int[] { 187348 ,325408 ,263335 ,237739 ,237343 ,205321 ,193369 ,297220 ,253426 ,190399 ,481 ,180121 ,189013 ,292099 };

        internal int[] LookupTable54() => new int[] { 1090 ,1354 ,1486 ,1306 };

        internal int[] LookupTable03() => new int[] { 1924014, 1900362, 1666835, 2637735 };

        internal int[] LookupTable35() => new int[] { 3832 ,4165 ,4128 ,4350 ,1797 ,4165 ,4350 ,3832 };

        internal int[] LookupTable28() => new int[] { 450 ,1107 ,1035 ,954 ,954 ,486 };

        internal int[] LookupTable33() => new int[] { 10172 ,11063 ,10964 ,11558 ,4727 ,10073 ,11063 ,11558 };

        internal int[] LookupTable08() => new int[] { 7819, 9169, 10339, 10429, 9529, 10069, 9979 };

        internal int[] LookupTable58() => new int[] { 229867, 229295, 231066, 357060, 285736, 280082, 251251, 397551 };

        internal int[] LookupTable14() => new int[] { 9135, 3585, 9283, 5065, 8839, 8469, 4991, 8247, 7581, 3437, 7433, 7211, 8617 };

        internal int[] LookupTable52() => new int[] { 1405 ,2285 ,2265 ,2105 };

        /// <summary>
        /// Thirty entries, shorter only than LookupTable09 and LookupTable10 at thirty-two each.
        /// </summary>
        internal int[] LookupTable16() => new int[] { 4059 ,4269 ,4059 ,4094 ,3569 ,3849 ,1644 ,4199 ,3569 ,3464 ,2939 ,3569 ,4024 ,4164 ,3569 ,4024 ,1679 ,4059 ,4094 ,3429 ,4094 ,3709 ,3499 ,2379 ,3919 ,3884 ,4094 ,3569 ,3884 ,4094 };

        internal int[] LookupTable04() => new int[] { 5060, 7270, 6555, 6620, 7075 };

        internal int[] LookupTable50() => new int[] { 478662, 289096, 267022, 496199, 465701 };

        internal int[] LookupTable51() => new int[] { 564808, 424216, 589144, 355832, 328664, 404072, 610728 };

        internal int[] LookupTable40() => new int[] { 1626614, 1429974, 1258014, 1154334 };

        internal int[] LookupTable60() => new int[] { 1483131, 1479439, 1873063, 1501875, 1843740, 1807246, 1621155, 2565455 };

        internal int[] LookupTable26() => new int[] { 2315, 5965, 5565, 5115, 5115 };

        internal int[] LookupTable64() => new int[] { 479759, 479927, 702215, 604031, 621743, 608351, 515855, 916631, 589391, 611183, 504527, 583607, 782303, 754847 };

        internal int[] LookupTable37() => new int[] { 3615 ,4170 ,4170 ,4022 ,3911 ,3689 ,3615 ,4318 ,3911 ,4133 ,4096 ,1765 ,3948 ,4281 ,4133 ,4096 };

        /// <summary>
        /// Nineteen entries in three runs: six-digit values at indexes 0 to 6, three-digit values
        /// at 7 to 11, then six-digit and five-digit values at 12 to 18.
        /// </summary>
        internal int[] LookupTable45() => new int[] { 215013, 128775, 155811, 152727, 151521, 229017, 120615, 351, 195, 741, 291, 753, 391755, 214887, 148641, 182853, 156513, 147213, 73743 };

        /// <summary>
        /// Ten entries, all between 56 and 131, so each fits in a byte without loss. 118 repeats at
        /// indexes 8 and 9.
        /// </summary>
        internal int[] LookupTable53() => new int[] { 93, 131, 125, 126, 111, 119, 56, 110, 118, 118 };

        internal int[] LookupTable24() => new int[] { 2879597, 2923157, 3433097, 2110547, 1798337, 2971937, 2179127, 2699327, 2811917, 2178677, 2497007 };

        internal int[] LookupTable38() => new int[] { 1434159, 1383823, 4071, 5479, 2179, 5567, 4159, 879231, 1028963, 981795};

        internal int[] LookupTable68() => new int[] { 67506, 42992, 48492, 60052, 62554, 48482, 55556, 45734, 72334 };

        internal int[] LookupTable48() => new int[] { 8653 ,3403 ,8793 ,3333 ,6833 ,7883 ,7393 ,3333 ,5363 ,7813 ,7253 ,7393 ,7743 ,3333 ,4733 ,7323 ,7113 ,6973 ,7533 };

        internal int[] LookupTable69() => new int[] { 3148157, 2870781, 2130701, 2639341, 2749429, 2130261, 2441517, 2009349, 3179749 };

        internal int[] LookupTable34() => new int[] { 3451 ,8196 ,8561 ,7539 };

        /// <summary>
        /// Thirty-two entries, valid indexes 0 through 31, tied with LookupTable10 for the longest
        /// table here.
        /// </summary>
        internal int[] LookupTable09() => new int[] { 7670 ,8888 ,10106 ,6713 ,8975 ,9932 ,4016 ,6278 ,8453 ,9584 ,8714 ,9410 ,8801 ,4016 ,5930 ,8801 ,8888 ,8453 ,10193 ,9410 ,10106 ,5930 ,9671 ,8627 ,10193 ,9497 ,8801 ,9584 ,10106 ,5756 ,9149 ,10628 };

        internal int[] LookupTable02() => new int[] { 1773810, 1332621, 1438524, 2276424 };

        internal int[] LookupTable10() => new int[] { 2815 ,2959 ,2815 ,2839 ,2479 ,2671 ,1159 ,2911 ,2479 ,2407 ,2047 ,2479 ,2791 ,2887 ,2479 ,2791 ,1183 ,2455 ,2479 ,2503 ,2383 ,2863 ,2647 ,2839 ,1687 ,2719 ,2431 ,2863 ,2671 ,2479 ,2695 ,2839 };

        internal int[] LookupTable67() => new int[] { 1955720, 1244814, 1824060, 1673724, 1324332, 2095732 };

        internal int[] LookupTable31() => new int[] { 6162, 6702, 6642, 7002, 2862, 7002, 7002, 6162 };

        internal int[] LookupTable18() => new int[] { 857 ,881 ,905 ,849 ,593 ,1001 ,969 ,849 ,921 ,961 ,881 ,929 ,921 };

        internal int[] LookupTable20() => new int[] { 1231808, 711266, 753572, 1192472 };

        internal int[] LookupTable12() => new int[] { 8985 ,7389 ,8225 ,8909 ,7693 };

        internal int[] LookupTable49() => new int[] { 2982466, 1801324, 1663786, 1622152, 2539720 };

        internal int[] LookupTable06() => new int[] { 6261 ,4725 ,4629 };

        internal int[] LookupTable30() => new int[] { 2776 ,6976 ,6976 ,6136 };

        /// <summary>
        /// Two entries, so 0 and 1 are the only valid indexes. LookupTable41 below has the same
        /// length.
        /// </summary>
        internal int[] LookupTable42() => new int[] { 2077718, 1334870 };

        internal int[] LookupTable41() => new int[] { 2740465, 1782391 };

        internal int[] LookupTable25() => new int[] { 1535957, 1434595, 1855560, 1702632, 1347216, 2131916 };

        /// <summary>
        /// Nine entries: six seven-digit values at indexes 0 to 5, then three four-digit values at
        /// 6 to 8. LookupTable47 follows the same layout.
        /// </summary>
        internal int[] LookupTable46() => new int[] { 1198911, 2172647, 1178910, 1543412, 1194781, 1273959, 2391 ,2922 ,2450 };

        internal int[] LookupTable56() => new int[] { 6125, 8977, 9897 };

        /// <summary>
        /// Ten entries. Indexes 2 through 6 hold small values, with 1140 at both 2 and 6, while the
        /// rest have six or seven digits.
        /// </summary>
        internal int[] LookupTable01() => new int[] { 710145, 1030212, 1140, 4143, 1668, 4209, 1140, 793734, 771756, 736380};

        internal int[] LookupTable47() => new int[] { 1158338, 2099066, 1139015, 1491161, 1154348, 1230842, 2378 ,2948 ,2435 };

        internal int[] LookupTable21() => new int[] { 966939, 1292085, 1073206, 1698306 };

        internal int[] LookupTable39() => new int[] { 5990 ,8894 ,8982 ,8542 ,10302 ,9510 ,10214 ,2822 ,7662 ,8894 ,8630 ,2822 ,7310 ,9246 ,10214 ,8894 };

        internal int[] LookupTable65() => new int[] { 959432, 959768, 1404344, 1207976, 1243400, 1216616, 1564520, 1509608, 1094024, 970664 };

        internal int[] LookupTable11() => new int[] { 6309 ,6492 ,6675 ,6248 ,7102 };

        internal int[] LookupTable66() => new int[] { 12153 ,4803 ,12349 ,8233 ,9997 ,11467 ,11467 ,10389 ,10879 ,10193 ,4607 ,9899 ,9605 ,11467 };

        internal int[] LookupTable57() => new int[] { 448085, 442577, 356999, 551717, 441489, 432751, 388194, 614294 };

        internal int[] LookupTable43() => new int[] { 1956078, 1888278, 2373753, 1514703, 2304153 };

        /// <summary>
        /// Nine entries, the largest being 3225219 at index 0. Like every method here, it returns a
        /// new array on each call.
        /// </summary>
        internal int[] LookupTable44() => new int[] { 3225219, 1931649, 1798359, 1893669, 1819779, 1827879, 2337189, 2290929, 1106169 };
    }
}
