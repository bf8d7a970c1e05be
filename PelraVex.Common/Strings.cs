namespace PelraVex.Common
{
    /// <summary>
    /// Hidden strings: each member gives its own name, with the placeholders its callers fill.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Each value comes from nameof, so renaming a member changes its text. Gr, Ki, Qq, Vs and
        /// Wx also exist in AppStrings, and Vs and Wx return different text there.
        /// </summary>
        internal static string Ah => nameof(Ah);
        internal static string Ax => nameof(Ax);
        internal static string Bp => nameof(Bp);
        internal static string Dj => nameof(Dj);
        internal static string Du => nameof(Du);
        internal static string Gk => nameof(Gk) + " {0}";
        /// <summary>
        /// Format(Gp, "a", "b") gives "a/Gpb". There is no slash before the second argument.
        /// </summary>
        internal static string Gp => "{0}/" + nameof(Gp) + "{1}";
        internal static string Gr => nameof(Gr);
        internal static string Gx => nameof(Gx);
        internal static string Hm => nameof(Hm) + " {0}";
        internal static string Id => nameof(Id);
        internal static string If => nameof(If);
        internal static string Im => nameof(Im);
        internal static string Ip => nameof(Ip);
        internal static string Jf => nameof(Jf);
        internal static string Kb => nameof(Kb);
        internal static string Kf => nameof(Kf);
        internal static string Ki => nameof(Ki);
        internal static string Km => "{0}" + nameof(Km);
        internal static string Lg => nameof(Lg) + " {0}";
        internal static string Lj => nameof(Lj);
        internal static string Ma => nameof(Ma);
        internal static string Md => nameof(Md);
        internal static string Mx => nameof(Mx) + " {0}";
        internal static string My => nameof(My) + " {0}";
        internal static string Ne => nameof(Ne);
        internal static string Nj => nameof(Nj);
        internal static string Nq => nameof(Nq);
        internal static string Ny => nameof(Ny);
        internal static string Oa => nameof(Oa);
        internal static string Pw => nameof(Pw);
        internal static string Qc => nameof(Qc);
        internal static string Qq => nameof(Qq);
        internal static string Rm => nameof(Rm);
        internal static string Ss => nameof(Ss);
        /// <summary>
        /// Format(Th, "a", "b") gives "a/Th/b".
        /// </summary>
        internal static string Th => "{0}/" + nameof(Th) + "/{1}";
        internal static string Ub => nameof(Ub);
        internal static string Ur => nameof(Ur);
        internal static string Us => nameof(Us) + " {0} {1}";
        internal static string Va => nameof(Va);
        internal static string Vs => nameof(Vs) + " {0} {1}";
        internal static string Wc => nameof(Wc) + " {0}";
        /// <summary>
        /// Has the "label|pattern" shape of a file dialog filter.
        /// </summary>
        internal static string Wx => nameof(Wx) + "|*.*";
        internal static string Yc => nameof(Yc);
        internal static string Ys => nameof(Ys) + "{0}";
    }
}
