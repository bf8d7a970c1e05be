namespace PelraVex.Common
{
    /// <summary>
    /// Hidden strings: each member gives its own name, with the placeholders its callers fill.
    /// </summary>
    internal static class AppStrings
    {
        /// <summary>
        /// Ab, Gh, Sk, Tl, Wd and Yw carry placeholders and need as many Format arguments as they
        /// have holes. For example, string.Format(Sk, "a/b") gives "Sk a/b".
        /// </summary>
        internal static string Ab => "{0}/" + nameof(Ab);
        /// <summary>
        /// Each value comes from nameof, so renaming a member changes the text it returns.
        /// </summary>
        internal static string Ck => nameof(Ck);
        internal static string De => nameof(De);
        internal static string Dg => nameof(Dg);
        internal static string Dt => nameof(Dt);
        internal static string Ea => nameof(Ea);
        internal static string Ee => nameof(Ee);
        internal static string Eh => nameof(Eh);
        internal static string Ei => nameof(Ei);
        internal static string Em => nameof(Em);
        internal static string Ez => nameof(Ez);
        internal static string Fk => nameof(Fk);
        internal static string Fq => nameof(Fq);
        /// <summary>
        /// Two holes around the name: Format(Gh, "x", "y") gives "xGhy".
        /// </summary>
        internal static string Gh => "{0}" + nameof(Gh) + "{1}";
        internal static string Gr => nameof(Gr);
        internal static string Hw => nameof(Hw);
        internal static string Ji => nameof(Ji);
        internal static string Ki => nameof(Ki);
        internal static string Kl => nameof(Kl);
        internal static string Ld => nameof(Ld);
        internal static string Li => nameof(Li);
        internal static string Lp => nameof(Lp);
        internal static string Mn => nameof(Mn);
        internal static string Mu => nameof(Mu);
        internal static string Mz => nameof(Mz);
        internal static string Nu => nameof(Nu);
        internal static string Oh => nameof(Oh);
        internal static string Ow => nameof(Ow);
        internal static string Pd => nameof(Pd);
        internal static string Qb => nameof(Qb);
        internal static string Qq => nameof(Qq);
        internal static string Rs => nameof(Rs);
        internal static string Sa => nameof(Sa);
        internal static string Sf => nameof(Sf);
        internal static string Sh => nameof(Sh);
        internal static string Sj => nameof(Sj);
        internal static string Sk => nameof(Sk) + " {0}";
        internal static string Sw => nameof(Sw);
        internal static string Tf => nameof(Tf);
        internal static string Ti => nameof(Ti);
        internal static string Tl => nameof(Tl) + " {0}";
        internal static string Tx => nameof(Tx);
        internal static string Up => nameof(Up);
        internal static string Vs => nameof(Vs);
        internal static string Wd => "{0}" + nameof(Wd);
        internal static string Wi => nameof(Wi);
        internal static string Ww => nameof(Ww);
        internal static string Wx => nameof(Wx);
        internal static string Xu => nameof(Xu);
        internal static string Ye => nameof(Ye);
        internal static string Yg => nameof(Yg);
        internal static string Yh => nameof(Yh);
        internal static string Yo => nameof(Yo);
        internal static string Yw => nameof(Yw) + " {0}";
        internal static string Yx => nameof(Yx);
        internal static string Yz => nameof(Yz);
    }
}
