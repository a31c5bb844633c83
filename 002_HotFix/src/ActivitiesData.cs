/*
 * Pairs two lists of activity records, running and upcoming.
 */
using System.Collections.Generic;

public class ActivitiesData
{
    public List<P_ActivityInfo> in_act;
    public List<P_ActivityInfo> future_act;
}
