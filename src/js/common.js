// Client functions that the pages' registered scripts call.
function SignOff() { window.location = 'Login.aspx'; }
function height() { if (window.frameElement) window.frameElement.style.height = document.body.scrollHeight + 'px'; }
function winclose() { if (window.opener) window.opener.location.reload(); window.close(); }
function ALERT(msg) { alert(msg || 'A fee for this segment, company, group and date already exists.'); }

// Look-up as the user types into obj: matching names from Lookup.ashx in a list under the box; choosing one
// fills the box and its "<id>_hidden" partner with the id.
function CallAjax(obj, key, evt) {
    var list = document.getElementById(obj.id + '_list');
    if (!list) {
        list = document.createElement('div'); list.id = obj.id + '_list';
        list.style.cssText = 'position:absolute;background:white;border:1px solid gray';
        obj.parentNode.insertBefore(list, obj.nextSibling);
    }
    document.getElementById(obj.id + '_hidden').value = '';
    var x = new XMLHttpRequest();
    x.open('GET', 'Lookup.ashx?key=' + key + '&text=' + encodeURIComponent(obj.value));
    x.onload = function () {
        list.innerHTML = '';
        JSON.parse(x.responseText).forEach(function (item) {
            var a = document.createElement('div'); a.textContent = item[0]; a.style.cursor = 'pointer';
            a.onclick = function () { obj.value = item[0]; document.getElementById(obj.id + '_hidden').value = item[1]; list.innerHTML = ''; };
            list.appendChild(a);
        });
    };
    x.send();
}
