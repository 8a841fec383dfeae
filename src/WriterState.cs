/*
 * Invalid is 0; IsWriting and IsWaitingForInput each occupy a separate bit.
 */
using UnityEngine;

enum WriterState
{
    Invalid = 0b00,

    IsWriting = 0b01,

    IsWaitingForInput = 0b10,
}
