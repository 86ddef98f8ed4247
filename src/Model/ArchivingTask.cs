/*
 * Plain public-field holder for one archiving task's settings, defaulting to an empty name and
 * disk, start day 1, type 1 and encryption off; the constructor leaves diskNames null and no field
 * raises a change notification.
 */
using System;
using System.Collections.Generic;
using ConfigurationManager.Infrastructure;
using CommonLib;
using ConfigurationManager.Utilities;


namespace ConfigurationManager.Model
{
    public class ArchivingTask : ObservableObject
    {
        public String archivingTaskName;
        public List<String> diskNames;

        public String targetDisk;
        public int archivingTaskStartDay;
        public int archivingTaskType;
        public bool useEncryption;

        public ArchivingTask()
        {
            this.archivingTaskName = "";
            this.targetDisk = "";
            this.archivingTaskStartDay = 1;
            this.archivingTaskType = 1;
            this.useEncryption = false;
        }
    }
}
