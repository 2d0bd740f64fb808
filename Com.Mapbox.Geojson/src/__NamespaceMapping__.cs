/*
 * Declares the delegate shapes that native callbacks are marshalled through: after _JniMarshal_,
 * each letter is a parameter (P pointer, L object reference, D double), and the part after the
 * last underscore is the return.
 */
using System;

internal delegate IntPtr _JniMarshal_PPDDD_L (IntPtr jnienv, IntPtr klass, double p0, double p1, double p2);
internal delegate IntPtr _JniMarshal_PPDD_L (IntPtr jnienv, IntPtr klass, double p0, double p1);
internal delegate IntPtr _JniMarshal_PPLL_L (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
internal delegate void _JniMarshal_PPLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
internal delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
