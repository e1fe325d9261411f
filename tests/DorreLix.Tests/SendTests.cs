/*
 * Checks the Send Database flow end to end: choosing a fair city, the send page and email form,
 * the mail the local backend writes to its outbox, refused and empty sends, and the ALTERNATIVE
 * subject that opens a mail app instead. Leads ends on the feed with one scanned student with High
 * priority and a comment, and one typed student with an offline name and a comment.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace DorreLix.Tests
{
    public class SendTests : PhoneTest
    {
        static readonly string[] Leads = Home.Concat(new[]
        {
            "tap Scan", "scan " + Qr, "tap High", "type editor_comments Keen on MBA", "tap SAVE",
            "tap Enter Barcode", "type entry_barcode 5550001", "enter entry_barcode", "type editor_name_o Rui Costa", "type editor_comments_o Call back", "tap SAVE", "back",
        }).ToArray();

        [Fact]
        public void Filter_city_selects_a_fair_city_for_the_feed_and_the_send_page()
        {
            // Counting back, [^6] is the city list after Change City, [^5] the send page after
            // picking Lisbon's Spring Fair, [^4] the feed after back, and [^1] the feed after
            // choosing Summer Fair from menu row 0.
            string[] screens = Screens(Run(Leads.Concat(new[] { "menu", "row 1", "tap Change City", "row 1", "back", "menu", "row 0", "row 2" }).ToArray()));

            Assert.Equal("=== Select City ===\n0. All Cities | All Fairs\n1. Lisbon | Spring Fair | 10 Apr-11 Apr 27\n2. Lisbon | Summer Fair | 05 Jun 27\n3. Lisbon | All Fairs Combined\n4. Porto | Spring Fair | 13 Apr-14 Apr 27\n", screens[^6]);
            // One lead is counted for Lisbon's Spring Fair, against 2 for all fairs in the next
            // test.
            Assert.StartsWith("=== Send Database ===\nFair Name \nSpring Fair\nFair City \nLisbon\n[Change City] #C5293A\nScanned Leads\n1\n", screens[^5]);
            Assert.StartsWith("=== Spring Fair ===\n0. Ana Silva | ", screens[^4]);
            Assert.StartsWith("=== Summer Fair ===\nLisbon\nTotal Scanned\n0\n", screens[^1]);
            Assert.Equal((14, 3), (Db.get_user().selected_event, Db.get_user().selected_city));
        }

        [Fact]
        public void Send_mails_the_leads_to_the_account()
        {
            // An empty subject is sent first to get the Enter Subject alert; the second send has
            // both a subject and a message.
            string printed = Run(Leads.Concat(new[] { "menu", "row 1", "tap Continue", "type entry_subject", "tap button_send", "type entry_subject Leads of Lisbon", "type editor_message See you", "tap button_send" }).ToArray());

            Assert.Contains("=== Send Database ===\nFair Name \nAll Fairs\nFair City \nAll Cities\n[Change City] #C5293A\nScanned Leads\n2\nRepresentative Name\nAna Rep\nSending to\nrep@fair.example\n", printed);
            Assert.Contains("entry_subject: ALLEDEX Smart Scan - All Fairs - All Cities - Ana Rep - ", printed);
            Assert.Contains("! Enter Subject: ", printed);
            Assert.Contains("! Database Sent: Scanned students for All Fairs - All Cities has been sent to rep@fair.example.", printed);
            Assert.StartsWith("=== All Fairs ===", Screen(printed));
            // The outbox is shared by every test in the process, so the mail is picked out by its
            // subject.
            var mail = Directory.GetFiles(Path.Combine(BackendRoot, "outbox")).Select(f => JsonNode.Parse(File.ReadAllText(f))).Single(m => (string)m["subject"] == "Leads of Lisbon");
            Assert.Equal(("rep@fair.example", "See you"), ((string)mail["to"], (string)mail["message"]));
            // The typed student comes first, with priority 0 since none was tapped, and its
            // offline name before the comment.
            Assert.Equal(new[] { "5550001 typed 0 Rui Costa - Call back", "B1001 scan 3 Keen on MBA" },
                mail["leads"].AsArray().Select(l => $"{l["student_barcode"]} {l["scan_type"]} {l["priority"]} {l["comments"]}"));
        }

        [Fact]
        public void Send_without_students_shows_no_data()
        {
            string printed = Run(Home.Concat(new[] { "menu", "row 1", "tap Continue" }).ToArray());

            Assert.Contains("! No Data: ", printed);
            Assert.StartsWith("=== Send Database ===", Screen(printed));
        }

        [Fact]
        public void Send_refused_by_the_backend_shows_its_answer_and_the_form_again()
        {
            Run(Leads);
            string data = File.ReadAllText(Path.Combine(BackendRoot, "data.json"));
            // The backend rereads data.json on each request, so changing login_id 7 to 70 makes
            // the next send meet Unknown account; finally restores the file for later tests that
            // share it.
            File.WriteAllText(Path.Combine(BackendRoot, "data.json"), data.Replace("\"login_id\": 7", "\"login_id\": 70"));
            try
            {
                string printed = Run("menu", "row 1", "tap Continue", "tap button_send");

                Assert.Contains("! API Error: Error: Unknown account", printed);
                // The email form has an empty title, hence the blank header.
                Assert.StartsWith("===  ===\nEmail Contents\n", Screen(printed));
                Assert.Contains("[SEND All Fairs - All Cities]", Screen(printed));
            }
            finally { File.WriteAllText(Path.Combine(BackendRoot, "data.json"), data); }
        }

        [Fact]
        public void Send_with_subject_alternative_hands_the_data_to_a_mail_app()
        {
            string printed = Run(Leads.Concat(new[] { "row 0", "type editor_comments_o Call back & see #2", "tap SAVE", "menu", "row 1", "tap Continue", "type entry_subject ALTERNATIVE", "tap button_send" }).ToArray());

            // the mail app reads the body up to the next & or #
            string opened = printed.Split("open ")[1].Split("\n===")[0];
            string body = new Uri(opened).Query.Split('&').Single(p => p.StartsWith("body="));
            Assert.StartsWith("mailto:backup@company.example?subject=Smart Scan Backup &body=", opened);
            // The escaped & and # survive in the body, so the comment text round-trips whole.
            Assert.Contains("\"comments\": \"Rui Costa - Call back & see #2\"", Uri.UnescapeDataString(body));
            Assert.Contains("\"student_barcode\": \"5550001\"", Screen(printed));
            Assert.DoesNotContain("Database Sent", printed);
        }
    }
}
