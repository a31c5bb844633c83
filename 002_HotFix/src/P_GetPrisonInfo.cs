/*
 * Server reply holding the active prison entries and the prison log.
 */
using System.Collections.Generic;

public class P_GetPrisonInfo
{
    public List<P_CaptPrison> prison_info;
    public List<P_CaptPrison> prison_log_info;
}
