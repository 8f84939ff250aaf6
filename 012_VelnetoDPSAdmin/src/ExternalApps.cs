/*
 * Declares a callback type that carries one UI event as a string.
 */
using System;

namespace Velneto.DPS.Admin
{
    public delegate void UIEvent_D(String UIEvent);
}
