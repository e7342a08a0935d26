"""The role page's jobs, driven over HTTP with full postbacks against the site that start.sh starts."""
import datetime
import os
import re
import subprocess

import pytest
import requests

SITE = "http://127.0.0.1:8080/"
ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))


def sql(query):
    return subprocess.run(["mariadb", "-N", "security", "-e", query],
                          capture_output=True, text=True, check=True).stdout.split("\n")[:-1]


@pytest.fixture(autouse=True)
def seeded_database():
    sql("DELETE FROM tbAuditData; DELETE FROM tbUserMaster; DELETE FROM tbRoleMaster;")
    with open(os.path.join(ROOT, "db", "schema.sql")) as schema:
        subprocess.run(["mariadb", "security"], stdin=schema, check=True)


def hidden(html):
    return dict(re.findall(r'<input type="hidden" name="([^"]+)" id="[^"]*" value="([^"]*)"', html))


def sign_in():
    session = requests.Session()
    login = session.get(SITE + "frmLogin.aspx").text
    page = session.post(SITE + "frmLogin.aspx", data=dict(
        hidden(login), txtUserId="1", txtUserRole="Administrator", btnLogin="Sign in"))
    assert page.url.endswith("frmRoleMaster.aspx")
    return session, page.text


def post(session, html, fields):
    return session.post(SITE + "frmRoleMaster.aspx", data=dict(hidden(html), **fields)).text


def rows(html):
    """Role name -> the row's control prefix (gdvRoles$ctlNN), in the grid's order."""
    found = re.findall(r"__doPostBack\(&#39;(gdvRoles\$ctl\d+)\$lnkbtnRoleName&#39;,&#39;&#39;\)\">([^<]*)</a>", html)
    return {name: row for row, name in found}


def alerts(html):
    return re.findall(r"alert\('([^']*)'\)", html)


def test_signed_out_user_is_sent_to_login():
    answer = requests.get(SITE + "frmRoleMaster.aspx", allow_redirects=False)
    assert answer.status_code == 302
    assert answer.headers["Location"].endswith("/frmLogin.aspx")


def test_list_shows_roles_or_the_no_roles_message():
    session, page = sign_in()
    assert list(rows(page)) == ["Administrator"]
    assert "No roles found." not in page

    sql("DELETE FROM tbUserMaster; DELETE FROM tbRoleMaster;")
    session, page = sign_in()
    assert rows(page) == {}
    assert "No roles found." in page


def test_header_click_sorts_and_the_next_click_reverses():
    sql("INSERT INTO tbRoleMaster (RoleNm) VALUES ('Clerk'), ('Auditor'), ('Manager')")
    session, page = sign_in()
    by_name = {"__EVENTTARGET": "gdvRoles", "__EVENTARGUMENT": "Sort$RoleNm"}
    page = post(session, page, by_name)
    assert list(rows(page)) == ["Manager", "Clerk", "Auditor", "Administrator"]
    page = post(session, page, by_name)
    assert list(rows(page)) == ["Administrator", "Auditor", "Clerk", "Manager"]


def test_grid_pages():
    sql("INSERT INTO tbRoleMaster (RoleNm) SELECT CONCAT('Role', LPAD(seq, 2, '0')) FROM seq_2_to_12")
    session, page = sign_in()
    assert len(rows(page)) == 10
    page = post(session, page, {"__EVENTTARGET": "gdvRoles", "__EVENTARGUMENT": "Page$2"})
    assert list(rows(page)) == ["Role11", "Role12"]


def test_add_saves_the_role_with_an_audit_entry():
    session, page = sign_in()
    before = datetime.datetime.now()
    page = post(session, page, {"txtRole": "Auditor", "txtDescription": "Reads the logs", "btnSaveRole": "Save"})
    after = datetime.datetime.now()
    assert alerts(page) == ["Record Saved Successfully. "]
    assert "Auditor" in rows(page)
    role_id = sql("SELECT RoleId FROM tbRoleMaster WHERE RoleNm = 'Auditor'")[0]
    category, record, date = sql("SELECT ActionCategory, RecordId, ActionDate FROM tbAuditData")[0].split("\t")
    assert (category, record) == ("1", role_id)
    assert date in {before.strftime("%m/%d/%y %H:%M"), after.strftime("%m/%d/%y %H:%M")}


def test_add_of_an_existing_name_is_refused():
    session, page = sign_in()
    page = post(session, page, {"txtRole": "Administrator", "txtDescription": "again", "btnSaveRole": "Save"})
    assert alerts(page) == ["Role Already Exist! "]
    assert sql("SELECT COUNT(*) FROM tbRoleMaster") == ["1"]
    assert sql("SELECT COUNT(*) FROM tbAuditData") == ["0"]


def test_edit_fills_the_popup_and_updates_the_role():
    session, page = sign_in()
    page = post(session, page, {"__EVENTTARGET": rows(page)["Administrator"] + "$lnkbtnRoleName"})
    boxes = dict((name, value) for value, name in re.findall(r'value="([^"]*)"[^>]*name="(txtUpdate\w+)"', page))
    assert boxes == {"txtUpdateRole": "Administrator", "txtUpdateDesc": "Manages the roles"}
    assert "getElementById('pnlUpdateRole')" in page and "if (true)" in page

    # A name longer than the column fails in the database: the user is told, and the popup opens
    # again with what was typed.
    page = post(session, page, {"txtUpdateRole": "R" * 51, "txtUpdateDesc": "All of it", "btnUpdateRole": "Update"})
    assert alerts(page) == ["Record Not Updated. "]
    assert 'value="' + "R" * 51 + '"' in page and "if (true)" in page

    page = post(session, page, {"txtUpdateRole": "Admins", "txtUpdateDesc": "All of it", "btnUpdateRole": "Update"})
    assert alerts(page) == ["Record Updated Successfully. "]
    assert list(rows(page)) == ["Admins"]
    assert sql("SELECT RoleDescription FROM tbRoleMaster WHERE RoleId = 1") == ["All of it"]
    assert sql("SELECT ActionCategory, RecordId FROM tbAuditData") == ["2\t1"]


def test_delete_removes_ticked_roles_with_an_audit_entry():
    sql("INSERT INTO tbRoleMaster (RoleNm) VALUES ('Clerk')")
    session, page = sign_in()
    clerk = sql("SELECT RoleId FROM tbRoleMaster WHERE RoleNm = 'Clerk'")[0]
    page = post(session, page, {rows(page)["Clerk"] + "$Chk": "on", "btnDeleteRole": "Delete"})
    assert alerts(page) == ["Record Deleted Successfully. "]
    assert list(rows(page)) == ["Administrator"]
    assert sql("SELECT ActionCategory, RecordId FROM tbAuditData") == ["3\t" + clerk]


def test_delete_keeps_a_role_in_use_and_names_it():
    sql("INSERT INTO tbRoleMaster (RoleNm) VALUES ('Clerk')")
    session, page = sign_in()
    ticked = {row + "$Chk": "on" for row in rows(page).values()}
    page = post(session, page, dict(ticked, btnDeleteRole="Delete"))
    assert alerts(page) == ["Cannot Delete Administrator Because It is in used"]
    assert list(rows(page)) == ["Administrator"]
