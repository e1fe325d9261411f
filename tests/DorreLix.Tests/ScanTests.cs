/*
 * Checks scanning and barcode entry through the console phone, and the Converter and Database
 * calls behind them: how a QR code or typed barcode is stored and named, which profile opens,
 * repeated codes and codes of other fairs, fast scan, priority and comments, and the filtering and
 * order of stored students. A later Run in the same test continues on the same data.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace DorreLix.Tests
{
    public class ScanTests : PhoneTest
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Scan_stores_the_student_with_names_and_opens_the_profile(bool base64)
        {
            // A leading * marks a Base64 form of the same JSON; both forms must store the same
            // student.
            string code = base64 ? "*" + Convert.ToBase64String(Encoding.UTF8.GetBytes(Qr)) : Qr;

            string[] screens = Screens(Run(Home.Concat(new[] { "tap Scan", "scan " + code, "back" }).ToArray()));

            Student s = Db.get_student("B1001");
            // The names are looked up from the ids in Qr, with several ids joined by newlines.
            Assert.Equal(("scan", "Spring Fair", "Lisbon", "Portugal", "Undergraduate", "Less than 3 months"), (s.scan_type, s.event_name, s.event_city_name, s.country_name, s.study_level_name, s.study_in_name));
            Assert.Equal(("Undergraduate\nMasters", "Computer sciences\nEngineering", "English", "United Kingdom\nUnited States"), (s.interests_course_ids, s.interests_area_ids, s.interests_language_ids, s.interests_country_ids));
            Assert.StartsWith("=== Student Profile ===\nAna Silva\n", screens[^2]);
            Assert.Contains("\nFair\nSpring Fair\nFair City\nLisbon\nEmail\nana@mail.example\n", screens[^2]);
            Assert.StartsWith("=== All Fairs ===\n0. Ana Silva | ", screens[^1]);
            Assert.Contains("\nTotal Scanned\n1\n", screens[^1]);
        }

        [Fact]
        public void Scan_of_a_known_student_or_of_another_fair()
        {
            string again = Run(Home.Concat(new[] { "tap Scan", "scan " + Qr, "back", "tap Scan", "scan " + Qr }).ToArray());
            // Only the first field of Qr is exactly "12", so this changes just the fair, to 99,
            // which the signed-in account lacks, and the barcode.
            string other = Run("tap Scan", "scan " + Qr.Replace("\"12\"", "\"99\"").Replace("B1001", "B2002"));

            Assert.Contains("! Already Scanned: ", again);
            Assert.StartsWith("=== Student Profile ===\nAna Silva", Screen(again));
            Assert.Contains("! Invalid QR Code: ", other);
            Assert.StartsWith("=== All Fairs ===", Screen(other));
            Assert.Null(Db.get_student("B2002"));
            // A count of 1 shows the repeated scan added no second row.
            Assert.Equal("1", Db.count_students(0, 0));
        }

        [Fact]
        public void Fast_scan_shows_a_notice_and_keeps_scanning()
        {
            // The switch turns on fast scan; scan only reaches a camera view that is scanning, and
            // the torch tap needs the scanner page still shown.
            string printed = Run(Home.Concat(new[] { "tap Scan", "toggle", "scan " + Qr, "tap Toggle Torch" }).ToArray());

            Assert.StartsWith("=== QR Scanner ===\n(camera scanning, torch on)\n", Screen(printed));
            Assert.Contains("<on>\nAna Silva Successfully Scanned\n", Screen(printed));
            Assert.NotNull(Db.get_student("B1001"));
        }

        [Fact]
        public void Offline_mode_stores_a_typed_student_and_opens_known_barcodes()
        {
            // Counting back, [^6] follows the empty enter, which stores nothing, [^4] the first
            // enter of 5550001, and [^1] entering it again, which opens the plain profile instead
            // of adding a row.
            string[] screens = Screens(Run(Home.Concat(new[] { "tap Enter Barcode", "enter entry_barcode", "type entry_barcode 5550001", "enter entry_barcode", "back", "type entry_barcode 5550001", "enter entry_barcode" }).ToArray()));

            Assert.Equal("1", Db.count_students(0, 0));
            Assert.Equal(("typed", "5550001"), (Db.get_student("5550001").scan_type, Db.get_student("5550001").name));
            Assert.StartsWith("=== Offline Mode ===\nentry_barcode: \n", screens[^6]);
            Assert.StartsWith("=== Student Profile - Offline Mode ===\n5550001\n", screens[^4]);
            Assert.StartsWith("=== Student Profile ===\n5550001\n", screens[^1]);
        }

        [Fact]
        public void Home_feed_rows_open_the_profile_of_their_kind()
        {
            string[] start = Home.Concat(new[] { "tap Scan", "scan " + Qr, "back", "tap Enter Barcode", "type entry_barcode 5550001", "enter entry_barcode", "back", "back" }).ToArray();

            // The feed lists the newest first, so the typed barcode is row 0 and the scanned
            // student row 1.
            string[] screens = Screens(Run(start.Concat(new[] { "row 0", "back", "row 1" }).ToArray()));

            Assert.StartsWith("=== All Fairs ===\n0. 5550001 | ", screens[^4]);
            Assert.Contains("\n1. Ana Silva | ", screens[^4]);
            Assert.StartsWith("=== Student Profile - Offline Mode ===", screens[^3]);
            Assert.StartsWith("=== Student Profile ===\nAna Silva", screens[^1]);
        }

        [Fact]
        public void Profiles_store_priority_comments_and_the_offline_name()
        {
            string printed = Run(Home.Concat(new[]
            {
                "tap Scan", "scan " + Qr, "tap High", "type editor_comments Keen on MBA", "tap SAVE",
                "tap Enter Barcode", "type entry_barcode 5550001", "enter entry_barcode", "tap Low", "type editor_name_o Rui Costa", "type editor_comments_o Call back", "tap SAVE", "back",
            }).ToArray());

            Student scanned = Db.get_student("B1001"), typed = Db.get_student("5550001");
            // High stores priority 3 and Low 1; the typed student's name becomes the offline name,
            // " - " and the barcode.
            Assert.Equal((3, "Keen on MBA"), (scanned.priority, scanned.comments));
            Assert.Equal((1, "Call back", "Rui Costa", "Rui Costa - 5550001"), (typed.priority, typed.comments, typed.name_offline, typed.name));
            // A button prints its background colour when one is set; this is the scanned profile
            // after High was tapped, with High alone in another colour.
            Assert.Contains("[Low] #484647\n[Medium] #484647\n[High] #C5293A\n", printed);
            Assert.Equal(2, printed.Split("! Success: Successfully Saved").Length - 1);
            Assert.StartsWith("=== All Fairs ===\n0. Rui Costa - 5550001 | ", Screen(printed));
        }

        [Fact]
        public void Convert_qr_reads_the_fields_in_order()
        {
            // Signing in stores the fair cities the converter uses to name fairs and cities.
            Run(SignIn);

            Student s = Converter.convert_qr("[\"12\",\"5\",\"B7\",\"e@x\",\"Name\",\"Male\",\"2000-01-01\",\"+1\",\"17\",\"4\",\"State\",\"6\",\"City\",\"4\",\"3\",\"7\",\"6\",\"3\",\"21\",\"LITE\"]", Db);

            Assert.Equal((12, "Spring Fair", 5, "Porto", "B7", "e@x", "Name", "Male", "2000-01-01", "+1"), (s.event_id, s.event_name, s.event_city, s.event_city_name, s.barcode, s.email, s.name, s.gender, s.birthday, s.mobile));
            Assert.Equal((17, "United Kingdom", 4, "State", 6, "City", 4, "Postgraduate", 3, "6 - 12 months time"), (s.country_id, s.country_name, s.state_id, s.state_name, s.city_id, s.city_name, s.study_level, s.study_level_name, s.study_in, s.study_in_name));
            Assert.Equal(("MBA", "Business and Management", "Arabic", "Portugal", "LITE"), (s.interests_course_ids, s.interests_area_ids, s.interests_language_ids, s.interests_country_ids, s.reg_type));
            Db.add_event_city(new EventCity { event_id = 30, city_id = 8, event_name = "Winter Fair", city_name = "" });
            // Unknown ids give placeholder texts, and a known city id whose stored name is empty
            // gives the same text as an unknown one.
            Assert.Equal(("Fair Not Found - Fair Not Found", "Unidentified City", "Unidentified City"), (Converter.convert_event(77, Db), Converter.convert_event_city(77, Db), Converter.convert_event_city(8, Db)));
        }

        [Theory]
        [InlineData("8,14,", "Undergraduate\nMasters")]
        [InlineData("0", "None Selected")]
        [InlineData("", "None Selected")]
        [InlineData(null, "None Selected")]
        [InlineData("x,8,999", "Undergraduate\n")]
        public void Convert_multiple_names_each_id(string ids, string names)
        {
            // Names are joined by newlines; a trailing comma adds nothing, 0, empty and null give
            // None Selected, and with unreadable or unknown ids mixed in only the known name
            // remains, plus a newline.
            Assert.Equal(names, Converter.convert_multiple("courses", ids));
        }

        [Fact]
        public void Get_students_filters_by_fair_and_city_and_delete_student_by_barcode()
        {
            Run(SignIn);
            var db = Db;
            // Minutes after midnight set the scan order: b is newest, then c, then a.
            foreach (var (barcode, fair, city, minutes) in new[] { ("a", 12, 3, 1), ("b", 14, 3, 3), ("c", 12, 5, 2) })
                db.add_student(new Student { barcode = barcode, event_id = fair, event_city = city, scan_time = DateTime.Today.AddMinutes(minutes) });

            string Barcodes(int fair, int city) => string.Concat(db.get_students(fair, city).Select(s => s.barcode));

            // 0 for fair or city matches any, and results come newest first, so all three read
            // bca.
            Assert.Equal("bca", Barcodes(0, 0));
            Assert.Equal("ab", Barcodes(0, 3));
            Assert.Equal("a", Barcodes(12, 3));
            Assert.Equal("", Barcodes(14, 5));
            db.delete_student("c");
            Assert.Equal("ba", Barcodes(0, 0));
        }
    }
}
