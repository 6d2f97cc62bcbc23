/*
 * Lists named game events; values are implicit and run upward from zero in declaration order.
 */
using UnityEngine;

public enum Events
{
    /// <summary>
    /// As the first member, None is 0; inserting members earlier shifts every later value.
    /// </summary>
    None,

    Dialogue1,

    INV0, INV0REMOVE1, INV0REMOVE2,
    INV1, INV1REMOVE1, INV1REMOVE2,
    INV2,
    INV3,
    INV4,
    INV5,
    INV6,
    INV7,
    INV8,
    INV9,
    INV10,
    INV11,

    A0, A1, A2, A3, A4, A5, A6, A7, A8, A111, A112, A113, A114, A115,
    B0, B1, B2,
    C0, C1,
    D0, D1, D2, D3, D4,
    E0, E1, E2, E3, E4, E5, E111,
    F0, F1, F2,
    G0, G1, G2, G3, G4, G5,
    H0, H1, H2, H3, H4, H5, H6, H1option1, H1option2,
    I0, I1, I2, I3, I4, I5,
    L0, L1, L2, L3, L4, L5, L6, L11,
    M0, M1, M2, M3,
    N0, N1, N2, N3, N4, N5,
    O0, O1, O2, O3
}
