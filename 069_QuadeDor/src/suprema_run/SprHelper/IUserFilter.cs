/*
 * Decides for each user whether it is valid, given fingerprints as a string and a device list.
 */
using System;
using System.Collections.Generic;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.Devices;
using JaldeRen;

namespace QuadeDor.suprema_run.SprHelper {
    interface IUserFilter {
        bool IsValid(User user, String fingerprints, List<SupremaDevice> deviceColelction);
    }

}
