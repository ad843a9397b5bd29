/*
 * Stores the sales data that branches send to head office, in two parallel forms: one form writes
 * to the Hq tables, the other to the HqFranchise tables. The text path parses a line-based bundle,
 * inserts only rows not yet stored for that store and leaves new batches unapproved. The object
 * path upserts one batch with its transactions and tender entries and marks the batch approved.
 * Every row is stamped with the sender's number in ChangeSrc, and each method writes nothing until
 * its single closing SubmitChanges.
 */
using System;
using System.Data.Linq;
using System.Linq;
using AutoMapper;
using Dallerel.Models.Dto.Hq;
using MSPOSL2S;
using Newtonsoft.Json;

namespace EltarelHq.Helper
{
    public static class HqHelper
    {
        public static void OwnerPostNewBundleData(IMsPosDataClassesDataContext context, int storeNumber, string text)
        {
            // Splitting on both CR and LF with empty entries removed copes with either line
            // ending: a CR LF pair between two records still yields exactly two lines.
            foreach (var line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each line must be a three-character tag followed by one JSON object; a line
                // shorter than three characters makes Substring throw before anything is
                // submitted, and an unknown tag matches no case and is skipped.
                var json = line.Substring(3);
                switch (line.Substring(0, 3))
                {
                    case "BA#":
                        var batch = JsonConvert.DeserializeObject<HqBatch>(json);
                        // ChangeSrc together with LocalBatchNumber identifies a batch per store,
                        // so a batch sent again is not inserted a second time.
                        if (!context.HqBatch.Where(x => x.ChangeSrc == storeNumber && x.LocalBatchNumber == batch.LocalBatchNumber).Any())
                        {
                            batch.ChangeSrc = storeNumber;
                            // Batches that arrive this way start unapproved;
                            // OwnerPostBatchBundleData sets DataApproved to true when the full
                            // batch bundle is posted.
                            batch.DataApproved = false;
                            context.HqBatch.InsertOnSubmit(batch);
                        }
                        break;
                    case "TR#":
                        var transaction = JsonConvert.DeserializeObject<HqTransaction>(json);
                        // Transactions and tender entries are keyed per store by ChangeSrc and
                        // LocalId, so the same LocalId from two stores gives two separate rows.
                        if (!context.HqTransaction.Where(x => x.ChangeSrc == storeNumber && x.LocalId == transaction.LocalId).Any())
                        {
                            transaction.ChangeSrc = storeNumber;
                            context.HqTransaction.InsertOnSubmit(transaction);
                        }
                        break;
                    case "TE#":
                        var tenderEntry = JsonConvert.DeserializeObject<HqTenderEntry>(json);
                        if (!context.HqTenderEntry.Where(x => x.ChangeSrc == storeNumber && x.LocalId == tenderEntry.LocalId).Any())
                        {
                            tenderEntry.ChangeSrc = storeNumber;
                            context.HqTenderEntry.InsertOnSubmit(tenderEntry);
                        }
                        break;
                }
            }

            // ContinueOnConflict makes LINQ to SQL attempt every pending change and then report
            // all concurrency conflicts together in one ChangeConflictException.
            context.SubmitChanges(ConflictMode.ContinueOnConflict);
        }

        /// <summary>
        /// Uses the same tags, keys and steps as OwnerPostNewBundleData, but writes to the
        /// HqFranchise tables.
        /// </summary>
        public static void FranchisePostNewBundleData(IMsPosDataClassesDataContext context, int storeNumber, string text)
        {
            foreach (var line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var json = line.Substring(3);
                switch (line.Substring(0, 3))
                {
                    case "BA#":
                        var batch = JsonConvert.DeserializeObject<HqFranchiseBatch>(json);
                        if (!context.HqFranchiseBatch.Where(x => x.ChangeSrc == storeNumber && x.LocalBatchNumber == batch.LocalBatchNumber).Any())
                        {
                            batch.ChangeSrc = storeNumber;
                            batch.DataApproved = false;
                            context.HqFranchiseBatch.InsertOnSubmit(batch);
                        }
                        break;
                    case "TR#":
                        var transaction = JsonConvert.DeserializeObject<HqFranchiseTransaction>(json);
                        if (!context.HqFranchiseTransaction.Where(x => x.ChangeSrc == storeNumber && x.LocalId == transaction.LocalId).Any())
                        {
                            transaction.ChangeSrc = storeNumber;
                            context.HqFranchiseTransaction.InsertOnSubmit(transaction);
                        }
                        break;
                    case "TE#":
                        var tenderEntry = JsonConvert.DeserializeObject<HqFranchiseTenderEntry>(json);
                        if (!context.HqFranchiseTenderEntry.Where(x => x.ChangeSrc == storeNumber && x.LocalId == tenderEntry.LocalId).Any())
                        {
                            tenderEntry.ChangeSrc = storeNumber;
                            context.HqFranchiseTenderEntry.InsertOnSubmit(tenderEntry);
                        }
                        break;
                }
            }

            context.SubmitChanges(ConflictMode.ContinueOnConflict);
        }

        /// <summary>
        /// Upserts a whole batch: each incoming row either replaces the stored row with the same
        /// key or is inserted when none exists. The batch is marked approved even if the text path
        /// stored it earlier as unapproved.
        /// </summary>
        public static void OwnerPostBatchBundleData(IMsPosDataClassesDataContext context, IMapper mapper, int storeNumber, HqBatchBundleData data)
        {
            // ChangeSrc and DataApproved are set on the incoming object first, so these are the
            // values that get inserted or copied onto the stored row.
            data.Batch.ChangeSrc = storeNumber;
            data.Batch.DataApproved = true;
            var batch = context.HqBatch.Where(x => x.ChangeSrc == storeNumber && x.LocalBatchNumber == data.Batch.LocalBatchNumber).FirstOrDefault();
            // When a row exists, mapper.Map copies the incoming values onto the tracked entity, so
            // LINQ to SQL sees the changed properties and sends an UPDATE at submit; which
            // properties are copied depends on the mapper configuration.
            if (batch == null) context.HqBatch.InsertOnSubmit(data.Batch);
            else mapper.Map(data.Batch, batch);

            // Transactions and TenderEntries start as empty lists, so a bundle that omits them
            // only upserts the batch; each row costs one lookup query.
            foreach (var item in data.Transactions)
            {
                item.ChangeSrc = storeNumber;
                var stored = context.HqTransaction.Where(x => x.ChangeSrc == storeNumber && x.LocalId == item.LocalId).FirstOrDefault();
                if (stored == null) context.HqTransaction.InsertOnSubmit(item);
                else mapper.Map(item, stored);
            }

            foreach (var item in data.TenderEntries)
            {
                item.ChangeSrc = storeNumber;
                var stored = context.HqTenderEntry.Where(x => x.ChangeSrc == storeNumber && x.LocalId == item.LocalId).FirstOrDefault();
                if (stored == null) context.HqTenderEntry.InsertOnSubmit(item);
                else mapper.Map(item, stored);
            }

            // The inserts and updates for the batch, its transactions and its tender entries all
            // go to the database in this one submit.
            context.SubmitChanges(ConflictMode.ContinueOnConflict);
        }

        /// <summary>
        /// The same upsert as OwnerPostBatchBundleData, run against the HqFranchise tables.
        /// </summary>
        public static void FranchisePostBatchBundleData(IMsPosDataClassesDataContext context, IMapper mapper, int storeNumber, HqFranchiseBatchBundleData data)
        {
            data.Batch.ChangeSrc = storeNumber;
            data.Batch.DataApproved = true;
            var batch = context.HqFranchiseBatch.Where(x => x.ChangeSrc == storeNumber && x.LocalBatchNumber == data.Batch.LocalBatchNumber).FirstOrDefault();
            if (batch == null) context.HqFranchiseBatch.InsertOnSubmit(data.Batch);
            else mapper.Map(data.Batch, batch);

            foreach (var item in data.Transactions)
            {
                item.ChangeSrc = storeNumber;
                var stored = context.HqFranchiseTransaction.Where(x => x.ChangeSrc == storeNumber && x.LocalId == item.LocalId).FirstOrDefault();
                if (stored == null) context.HqFranchiseTransaction.InsertOnSubmit(item);
                else mapper.Map(item, stored);
            }

            foreach (var item in data.TenderEntries)
            {
                item.ChangeSrc = storeNumber;
                var stored = context.HqFranchiseTenderEntry.Where(x => x.ChangeSrc == storeNumber && x.LocalId == item.LocalId).FirstOrDefault();
                if (stored == null) context.HqFranchiseTenderEntry.InsertOnSubmit(item);
                else mapper.Map(item, stored);
            }

            context.SubmitChanges(ConflictMode.ContinueOnConflict);
        }
    }
}
