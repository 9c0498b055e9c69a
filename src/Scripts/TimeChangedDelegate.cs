/*
 * Handler that receives the current UTC time when the time changes.
 */
using System;

public delegate void TimeChangedDelegate(DateTime UTCnow);
