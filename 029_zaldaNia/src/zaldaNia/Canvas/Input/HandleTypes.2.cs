/*
 * Packs a handle description into one int: kind flags in the low byte, a variant in bits 8–9 and
 * offset directions in bits 12–15, each read through its mask.
 */
namespace zaldaNia.Canvas.Input{using System;using System.Collections.Generic;using System.Windows.Input;
[Flags]public enum HandleTypes{Invisible=0,Default=1,Resize=1<<1,Rotate=1<<2,Move=1<<3,Shear=1<<4,Warp=1<<5,TypeMask=0xFF,Variant1=0,Variant2=1<<8,Variant3=1<<9,Variant4=1<<8|1<<9,VariantMask=1<<8|1<<9,OffsetNorth=1<<12,OffsetEast=1<<13,OffsetSouth=1<<14,OffsetWest=1<<15,OffsetMask=OffsetNorth|OffsetEast|OffsetSouth|OffsetWest}}
