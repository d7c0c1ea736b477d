/*
 * Enumerates banner sources: undef, saved, resource and server; undef is the zero default.
 */
using UnityEngine;

public enum BannerSource
{
    undef,
    saved,
    resource,
    server
}
